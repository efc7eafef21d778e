/*
 * Gives deserializable model elements a Clone method that derived types inherit, returning a
 * shallow copy of the object's actual runtime type.
 */
using Penguin.DM.Dbapi;
using System;
using UnityEngine;

namespace SelmeVel.Structure
{
    /// <summary>
    /// ユーザーモデルの各ModelオブジェクトのBaseクラス.
    /// </summary>
    public class BaseUserModelElement : ICloneable, IDeserializable
    {
        /// <summary>
        /// 自分自身のシャローコピーを作成する.
        /// </summary>
        /// <returns>自分自身の複製</returns>
        public object Clone()
        {
            // MemberwiseClone copies every field of the runtime type, so reference-type fields
            // such as lists stay shared between the copy and the original.
            return MemberwiseClone();
        }
    }
}
