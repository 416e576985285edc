/*
 * Renders one purchasable bundle card from a BundleModel: title key, atlas icon, amount, price, a
 * best-value or popular badge, and a nested list of included items. The click callback is stored
 * on ViewBase, which clears it when the view is disabled.
 */
using Weldavo.Core.Common;
using Weldavo.Core.ComponentProxy.Common.Text;
using Welrafen.MCMU.GD;
using TMPro;
using UI.Bank.BundleBankUI.Models;
using UnityEngine;
using UnityEngine.AddressableAssets.Components;

namespace UI.Bank.ExpeditionsBundleBank.Views
{
    public class BundleView : ViewBase
    {
        public LocalizedTextModule Title;
        public ImageView Icon;
        public TextMeshProUGUI Count;
        public TextMeshProUGUI Price;
        public GameObject Best;
        public GameObject Popular;
        public ListView BundleItemsView;
        
        public override object AssetKey { get; set; }

        public override void Initialize(object model)
        {
            var data = (BundleModel)model;
            Title.UpdateKey(data.Title);
            Icon.SetImageFromAtlas(data.IconId);
            Count.text = data.Count.ToString();
            // Price, Best and Popular are optional, so prefabs that lack them can still use this
            // view.
            if (Price != null)
            {
                Price.text = data.ButtonText;
            }
            
            if (Best != null)
            {
                Best.SetActive(data.OfferType == BankOfferType.BestValue);
            }
            if (Popular != null)
            {
                Popular.SetActive(data.OfferType == BankOfferType.Popular);
            }
            
            // One BundleItemView is spawned for each entry in data.Items.
            BundleItemsView.Spawn<BundleItemModel, BundleItemView>(data.Items);
            SetClickCallback(data.OnClick);
        }
    }
}
