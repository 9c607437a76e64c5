/*
 * Navigation parameters for the download-required content, carrying a slot name and id plus a
 * Spine skeleton data asset and material for its animation.
 */
using Assets.Dranolio.PanNavigation.Models;
using Spine.Unity;
using UnityEngine;

namespace Assets.Dranolio.PanNavigation.Models
{
    public class DownloadRequiredParams : NavParams
    {
        public DownloadRequiredParams()
            : base(ContentType.DownloadRequired, NavigationType.Default)
        {

        }

        public string SlotName { get; set; }

        public SkeletonDataAsset SkeletonDataAsset { get; set; }

        public Material SkeletonAnimationMaterial { get; set; }

        public int SlotId { get; set; }
    }
}
