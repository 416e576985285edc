/*
 * Base for every bank tile model, carrying the tile's click action.
 */
using System;
using UnityEngine;

namespace UI.Bank.BundleBankUI.Models {
    [Serializable]
    public class BundleElementBankModel {
        [HideInInspector]
        public Action OnClick;
    }
}
