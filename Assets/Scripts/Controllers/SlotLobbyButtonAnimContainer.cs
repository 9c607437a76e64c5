/*
 * Holds Spine skeleton data assets and materials assigned in the inspector. Each lookup scans its
 * array in order and returns the first entry whose Unity object name matches, or null when none
 * matches.
 */
using UnityEngine;
using Spine.Unity;
using Spine.Unity.AttachmentTools;

namespace Assets.Scripts.Controllers
{
	public class SlotLobbyButtonAnimContainer : MonoBehaviour
	{
		public SkeletonDataAsset[] SkeletonDataAssets;
		public Material[] Materials;

		public SkeletonDataAsset GetSkeletonDataAsset(string skeletonDataAssetName)
		{
			for (int i = 0; i < SkeletonDataAssets.Length; i++)
			{
				if (SkeletonDataAssets[i].name == skeletonDataAssetName)
				{
					return SkeletonDataAssets[i];
				}
			}

			return null;
		}

		public Material GetMaterial(string materialName)
		{
			for (int i = 0; i < Materials.Length; i++)
			{
				if (Materials[i].name == materialName)
				{
					return Materials[i];
				}
			}

			return null;
		}
	}
}
