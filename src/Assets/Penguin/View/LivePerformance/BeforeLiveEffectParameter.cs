/*
 * Asset data read by BeforeLiveEffectManager.Play; Pattern and the length of ParLightColorTable
 * must pass PARLightManager.ValidateColorCount or the PAR lights are skipped.
 */
using UnityEngine;

namespace Penguin.View.LivePerformance
{
    public class BeforeLiveEffectParameter : ScriptableObject {

    	public Color BGColor;
    	public PARLightColorPattern Pattern;
    	public Color[] ParLightColorTable;
    }
}
