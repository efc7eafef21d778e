/*
 * Runs a two-point pendulum simulation for each entry of a physics JSON's physics_hair list. The
 * constructor resolves each entry's source and target ids to indices in the given parameter array.
 * OnFixedUpdate pulls source values into each pendulum's anchor or gravity direction and steps it
 * by the fixed timestep. OnUpdate then writes the resulting angle or angular velocity into the
 * target parameters. Both calls must receive an array laid out like the constructor's, because
 * parameters are addressed only by stored index.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Penguin.Cubism.Extends
{
    public sealed class IdolPhysics
    {
        /// <summary>
        /// One pendulum per physics_hair entry, stepped and applied in list order.
        /// </summary>
        private PhysicsHair[] _bodies;

        public IdolPhysics(TextAsset physicsJson, IdolParameter[] parameters)
        {
            // JsonUtility fills the public fields of the nested Serializable classes, so their
            // field names must match the file's keys.
            var jsonData = JsonUtility.FromJson<PhysicsJsonData>(physicsJson.text);
            var physicsParamsList = jsonData.physics_hair;
            var bodies = new List<PhysicsHair>();
            for (int i = 0; i < physicsParamsList.Count; i++)
            {
                var physicsParams = physicsParamsList[i];
                var hair = new PhysicsHair();
                var setup = physicsParams.setup;
                // Replaces the defaults set by the parameterless constructor and places the bob at
                // (0, length).
                hair.Setup(setup.length, setup.regist, setup.mass);

                var srcArray = physicsParams.src;
                var srcCount = srcArray != null ? srcArray.Length : 0;
                for (int j = 0; j < srcCount; j++)
                {
                    var src = srcArray[j];
                    // Binds to the first parameter whose Name equals the id; the stored index is
                    // reused on every later call.
                    var index = Array.FindIndex(parameters, parameter => parameter.Name == src.id);
                    var sourceType = PhysicsHair.Source.SourceToX;
                    // An id with no matching parameter drops only that source; the rest of the
                    // hair is still built.
                    if (index == -1) { continue; }

                    switch (src.ptype)
                    {
                        case "x":
                            sourceType = PhysicsHair.Source.SourceToX;
                            break;
                        case "y":
                            sourceType = PhysicsHair.Source.SourceToY;
                            break;
                        case "angle":
                            sourceType = PhysicsHair.Source.SourceToGAngle;
                            break;
                        default:
                            // An unknown ptype logs the error but still reaches AddSrcParam as
                            // SourceToX, the default set above.
                            Debug.LogError("Invalid value. PhysicsHair.Source");
                            break;
                    }

                    hair.AddSrcParam(sourceType, index, src.scale, src.weight);
                }

                var targetArray = physicsParams.targets;
                var targetCount = targetArray != null ? targetArray.Length : 0;
                for (int j = 0; j < targetCount; j++)
                {
                    var target = targetArray[j];
                    var index = Array.FindIndex(parameters, parameter => parameter.Name == target.id);
                    var targetType = PhysicsHair.Target.TargetFromAngle;
                    if (index == -1) { continue; }

                    switch (target.ptype)
                    {
                        case "angle":
                            targetType = PhysicsHair.Target.TargetFromAngle;
                            break;
                        case "angle_v":
                            targetType = PhysicsHair.Target.TargetFromAngleV;
                            break;
                        default:
                            // As with sources, an unknown target ptype is still added as
                            // TargetFromAngle.
                            Debug.LogError("Invalid value. PhysicsHair.Target");
                            break;
                    }

                    hair.AddTargetParam(targetType, index, target.scale, target.weight);
                }

                bodies.Add(hair);
            }

            _bodies = bodies.ToArray();
        }

        public void OnFixedUpdate(IdolParameter[] parameters)
        {
            // Steps each pendulum by Time.fixedDeltaTime, so it belongs in a fixed-step loop.
            for (int i = 0; i < _bodies.Length; i++)
            {
                _bodies[i].Update(parameters);
            }
        }

        public void OnUpdate(IdolParameter[] parameters)
        {
            // Only writes the angles from the last step, so calling it several times between steps
            // writes the same values.
            for (int i = 0; i < _bodies.Length; i++)
            {
                _bodies[i].ApplyTo(parameters);
            }
        }

        [Serializable]
        private class PhysicsJsonData
        {
            public List<PhysicsParams> physics_hair;
            public string type = string.Empty;
        }

        [Serializable]
        private class PhysicsParams
        {
            public Setup setup;
            public Src[] src;
            public Targets[] targets;
            public string comment = string.Empty;
        }

        [Serializable]
        private class Setup
        {
            public float length;
            /// <summary>
            /// regist is passed to Setup as the air resistance coefficient.
            /// </summary>
            public float regist;
            public float mass;
        }

        [Serializable]
        private class Src
        {
            public float scale;
            public float weight;
            public string id = string.Empty;
            public string ptype = string.Empty;
        }

        [Serializable]
        private class Targets
        {
            public float scale;
            public float weight;
            public string id = string.Empty;
            public string ptype = string.Empty;
        }

        /// <summary>
        /// Pendulum of two points: _p1 is the anchor moved by source parameters, and _p2 is the bob
        /// held at _baseLengthM from it. The angle between them drives the target parameters.
        /// </summary>
        private class PhysicsHair
        {
            public enum Source
            {
                SourceToX,
                SourceToY,
                SourceToGAngle
            }

            public enum Target
            {
                TargetFromAngle,
                TargetFromAngleV,
            }

            /// <summary>
            /// The Last fields hold the previous step's position and velocity, so UpdateExe can
            /// take finite differences.
            /// </summary>
            public class PhysicsPoint
            {
                public float X;
                public float Y;
                public float Vx;
                public float Vy;
                public float Ax;
                public float Ay;
                public float Fx;
                public float Fy;

                public float LastX;
                public float LastY;
                public float LastVx;
                public float LastVy;

                public float Mass = 1.0f;

                public void SetupLast()
                {
                    LastX = X;
                    LastY = Y;
                    LastVx = Vx;
                    LastVy = Vy;
                }
            }

            public class PhysicsSrcBase
            {
                public int Index;
                public float Scale;
                public float Weight;

                public PhysicsSrcBase(int index, float scale, float weight)
                {
                    Index = index;
                    Scale = scale;
                    Weight = weight;
                }

                public virtual void UpdateSrc(PhysicsHair hair, IdolParameter[] parameters)
                {
                }
            }

            public class PhysicsSrc : PhysicsSrcBase
            {
                private readonly Source _sourceType;

                public PhysicsSrc(Source sourceType, int index, float scale, float weight) : base(index, scale, weight)
                {
                    _sourceType = sourceType;
                }

                public override void UpdateSrc(PhysicsHair hair, IdolParameter[] parameters)
                {
                    float paramValue = Scale * parameters[Index].Value;

                    PhysicsPoint currentP = hair.GetPhysicsPoint1();
                    switch (_sourceType)
                    {
                        case Source.SourceToX:
                        default:
                            // Blends toward Scale times the parameter by Weight each step: with X
                            // 0, parameter 10, Scale 0.1 and Weight 0.5, X becomes 0.5. A Weight
                            // of 1 snaps straight to the value.
                            currentP.X += (paramValue - currentP.X) * Weight;
                            break;
                        case Source.SourceToY:
                            currentP.Y += (paramValue - currentP.Y) * Weight;
                            break;
                        case Source.SourceToGAngle:
                            // The same blend, applied to the gravity direction in degrees instead
                            // of a position.
                            var get = hair.GetGravityAngleDeg();
                            get += (paramValue - get) * Weight;
                            hair.SetGravityAngleDeg(get);
                            break;
                    }
                }
            }

            public class PhysicsTargetBase
            {
                public int Index;
                public float Scale;
                public float Weight;

                public PhysicsTargetBase(int index, float scale, float weight)
                {
                    Index = index;
                    Scale = scale;
                    Weight = weight;
                }

                public virtual void UpdateTarget(PhysicsHair hair, IdolParameter[] parameters)
                {
                }
            }

            public class PhysicsTarget : PhysicsTargetBase
            {
                public Target TargetType;

                public PhysicsTarget(Target targetType, int index, float scale, float weight) : base(index, scale, weight)
                {
                    TargetType = targetType;
                }

                public override void UpdateTarget(PhysicsHair hair, IdolParameter[] parameters)
                {
                    // Target type angle
                    switch (TargetType)
                    {
                        case Target.TargetFromAngle:
                        default:
                            // Overwrites rather than blends: an angle of 20 with Scale 0.5 and
                            // Weight 1 writes 10.
                            parameters[Index].Value = Scale * Weight * hair.GetAngleP1ToP2Deg();
                            break;
                        case Target.TargetFromAngleV:
                            // Angular velocity in degrees per second, as set by Update.
                            parameters[Index].Value = Scale * Weight * hair.GetAngleP1ToP2Deg_velocity();
                            break;
                    }
                }
            }

            /// <summary>
            /// Degrees-to-radians factor, π/180.
            /// </summary>
            private const float DegToRadF = 0.017453292f;

            // 長さ
            private float _baseLengthM;

            // 重力の発生する方向
            private float _gravityAngleDeg;

            // 空气抵抗
            private float _airResistance;

            private float _angleP1ToP2Deg;
            /// <summary>
            /// The previous step's angle, kept so Update can derive the angular velocity.
            /// </summary>
            private float _lastAngleP1ToP2Deg;
            private float _angleP1ToP2DegV;

            private readonly PhysicsPoint _p1 = new PhysicsPoint();
            private readonly PhysicsPoint _p2 = new PhysicsPoint();

            private readonly List<PhysicsSrcBase> _srcList = new List<PhysicsSrcBase>();
            private readonly List<PhysicsTargetBase> _targetList = new List<PhysicsTargetBase>();

            public PhysicsHair()
            {
                // These defaults are replaced by the JSON values in the IdolPhysics constructor.
                Setup(0.3f, 0.5f, 0.1f);
            }

            public PhysicsHair(float baseLengthM, float airRegistance, float mass)
            {
                Setup(baseLengthM, airRegistance, mass);
            }

            public void Setup(float baseLengthM, float airRegistance, float mass)
            {
                _baseLengthM = baseLengthM;
                _airResistance = airRegistance;
                _p1.Mass = mass;
                _p2.Mass = mass;
                // On a fresh hair _p1 is at the origin, so the bob starts straight along Y at
                // distance baseLengthM.
                _p2.Y = baseLengthM;
                Setup();
            }

            public PhysicsPoint GetPhysicsPoint1()
            {
                return _p1;
            }

            public PhysicsPoint GetPhysicsPoint2()
            {
                return _p2;
            }

            public float GetGravityAngleDeg()
            {
                return _gravityAngleDeg;
            }

            public void SetGravityAngleDeg(float angleDeg)
            {
                _gravityAngleDeg = angleDeg;
            }

            public float GetAngleP1ToP2Deg()
            {
                return _angleP1ToP2Deg;
            }

            public float GetAngleP1ToP2Deg_velocity()
            {
                return _angleP1ToP2DegV;
            }

            public float Calc_angleP1toP2()
            {
                // The bob at (0, L) below an anchor at the origin gives 0 degrees, and the bob at
                // (L, 0) gives 90.
                return (float)(-180.0 * Math.Atan2(_p1.X - _p2.X, -(_p1.Y - _p2.Y)) / Math.PI);
            }

            public void Setup()
            {
                // Seeds the last angle and the bob's last state, so the first Update does not
                // measure velocity from zero.
                _lastAngleP1ToP2Deg = Calc_angleP1toP2();
                _p2.SetupLast();
            }

            public void AddSrcParam(Source sourceType, int index, float scale, float weight)
            {
                PhysicsSrc physicsSrc = new PhysicsSrc(sourceType, index, scale, weight);
                _srcList.Add(physicsSrc);
            }

            public void AddTargetParam(Target targetType, int index, float scale, float weight)
            {
                PhysicsTarget physicsTarget = new PhysicsTarget(targetType, index, scale, weight);
                _targetList.Add(physicsTarget);
            }

            public void Update(IdolParameter[] parameters)
            {
                float deltaTimeSec = Time.fixedDeltaTime;

                // Skips the step when fixedDeltaTime is near zero, because UpdateExe and the
                // angular velocity divide by it.
                if (deltaTimeSec < Mathf.Epsilon)
                {
                    return;
                }

                // Sources run in reverse list order, so when several drive one axis, the
                // later-listed source blends first.
                for (int i = _srcList.Count - 1; i >= 0; i--)
                {
                    _srcList[i].UpdateSrc(this, parameters);
                }

                UpdateExe(deltaTimeSec);

                _angleP1ToP2Deg = Calc_angleP1toP2();

                // For example, an angle going from 10 to 12 in 0.02 s gives 100 degrees per
                // second.
                _angleP1ToP2DegV = (_angleP1ToP2Deg - _lastAngleP1ToP2Deg) / deltaTimeSec;
                _lastAngleP1ToP2Deg = _angleP1ToP2Deg;
            }

            public void ApplyTo(IdolParameter[] parameters)
            {
                // Targets also run in reverse, so when two write the same parameter, the
                // earliest-listed target's value remains.
                for (int i = _targetList.Count - 1; i >= 0; i--)
                {
                    _targetList[i].UpdateTarget(this, parameters);
                }
            }

            public void UpdateExe(float dt)
            {
                float invDt = 1.0f / dt;

                // Anchor velocity, acceleration and force come from finite differences against the
                // last step; SetupLast then stores them for the next step.
                _p1.Vx = (_p1.X - _p1.LastX) * invDt;
                _p1.Vy = (_p1.Y - _p1.LastY) * invDt;

                _p1.Ax = (_p1.Vx - _p1.LastVx) * invDt;
                _p1.Ay = (_p1.Vy - _p1.LastVy) * invDt;

                _p1.Fx = _p1.Ax * _p1.Mass;
                _p1.Fy = _p1.Ay * _p1.Mass;

                _p1.SetupLast();

                // theta is the negated direction from the bob to the anchor.
                var theta = -(float)Math.Atan2(_p1.Y - _p2.Y, _p1.X - _p2.X);
                var cosTheta = (float)Math.Cos(theta); // 重力の発生する方向へ回転しているはず
                var sinTheta = (float)Math.Sin(theta);

                // 重力・P1とP2の移動により発生するFX・FYを計算する
                // 実际の重力 = 9.8[m/s^2] * Mass(质量)
                var gravity = 9.8f * _p2.Mass;

                var radian = _gravityAngleDeg * DegToRadF;

                // Gravity is scaled by the cosine between theta and the gravity angle.
                // SourceToGAngle sources reach the motion only through this term.
                var fxG = (float)(gravity * Math.Cos(theta - radian)) * sinTheta;
                var fyG = (float)(gravity * Math.Cos(theta - radian)) * cosTheta;

                // P1の移動により発生する力
                var fxP1 = -_p1.Fx * sinTheta * sinTheta;
                // The anchor's force enters negated, so the bob's force opposes the anchor's
                // acceleration.
                var fyP1 = -_p1.Fy * sinTheta * cosTheta;

                // Air drag is proportional to the bob's velocity from the previous step.
                var fxAR = -_p2.Vx * _airResistance;
                var fyAR = -_p2.Vy * _airResistance;

                _p2.Fx = fxG + fxP1 + fxAR;
                _p2.Fy = fyG + fyP1 + fyAR;

                _p2.Ax = _p2.Fx / _p2.Mass;
                _p2.Ay = _p2.Fy / _p2.Mass;

                // Velocity is updated before position, so the position step uses the new velocity.
                _p2.Vx += _p2.Ax * dt;
                _p2.Vy += _p2.Ay * dt;

                _p2.X += _p2.Vx * dt;
                _p2.Y += _p2.Vy * dt;

                var dist = (float)Math.Sqrt((_p1.X - _p2.X) * (_p1.X - _p2.X) + (_p1.Y - _p2.Y) * (_p1.Y - _p2.Y));

                // Pulls the bob back onto a circle of radius _baseLengthM around the anchor: with
                // the anchor at (0,0), the bob at (0.3,0.4) and a length of 0.3, the bob ends at
                // (0.18,0.24).
                _p2.X = _p1.X + _baseLengthM * (_p2.X - _p1.X) / dist;
                _p2.Y = _p1.Y + _baseLengthM * (_p2.Y - _p1.Y) / dist;

                // Velocity is recomputed from the corrected position, so the length constraint's
                // correction carries into the next step.
                _p2.Vx = (_p2.X - _p2.LastX) * invDt;
                _p2.Vy = (_p2.Y - _p2.LastY) * invDt;

                _p2.SetupLast();
            }
        }
    }
}
