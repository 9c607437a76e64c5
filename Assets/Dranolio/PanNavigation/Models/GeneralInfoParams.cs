/*
 * Describes a general information dialog, opened with default navigation. It carries a header text
 * with an optional color override flag and color, a main text, labels and actions for two buttons,
 * and whether the dialog may be closed.
 */
using System;
using Assets.Dranolio.PanNavigation.Models;
using UnityEngine;

namespace Assets.Dranolio.PanNavigation.Models
{
    public class GeneralInfoParams : NavParams
    {
        public GeneralInfoParams()
            : base(ContentType.GeneralInfo, NavigationType.Default)
        {

        }

        public string Header { get; set; }
        public bool ChangeHeaderTextColor { get; set; }

        public Color HeaderTextColor { get; set; }

        public string MainText { get; set; }

        public string Button1Text { get; set; }

        public string Button2Text { get; set; }

        public Action Button1Action { get; set; }

        public Action Button2Action { get; set; }

        public bool IsCloseable { get; set; }
    }
}
