/*
 * Sets up the live monitor slots. Each slot gets the shared solid-color background plus its own
 * copies of the image and mask materials. Both copies get stencil value 60 plus the slot index, so
 * slot 2 pairs its idol and mask on 62.
 */
using UnityEngine;

namespace Penguin.Sandbox.TrimChan
{
	public class TrimChanMonitorController : MonoBehaviour
	{
		[SerializeField] private Material imageMaterial;
		[SerializeField] private Material maskMaterial;
		[SerializeField] private Material solidColorMaterial;
		[SerializeField] private MeshRenderer[] backgroundArray;
		[SerializeField] private MeshRenderer[] idolArray;
		[SerializeField] private MeshRenderer[] maskArray;

		private void Awake()
		{
			for (int i = 0; i < idolArray.Length; ++i)
			{
				// All three arrays are indexed up to the idol array's length.
				backgroundArray[i].material = solidColorMaterial;
				idolArray[i].material = Instantiate(imageMaterial);
				maskArray[i].material = Instantiate(maskMaterial);
				idolArray[i].sharedMaterial.SetFloat("_Stencil", 60 + i);
				maskArray[i].sharedMaterial.SetFloat("_Stencil", 60 + i);
			}
		}
	}
}
