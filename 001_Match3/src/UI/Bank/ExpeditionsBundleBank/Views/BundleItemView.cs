/*
 * List item for one bundle content entry: it takes a BundleItemModel, loads the entry's icon from
 * an atlas by id and shows its text beside it.
 */
using Weldavo.Core.Common;
using UI.Bank.BundleBankUI.Models;
using UnityEngine.AddressableAssets.Components;

namespace UI.Bank.ExpeditionsBundleBank.Views
{
    public class BundleItemView : ImageAndTextView, IListViewComponent
    {
        public object AssetKey { get; set; }
        public void Initialize(object model)
        {
            var bundleItemModel = model as BundleItemModel;
            SetImageFromAtlas(bundleItemModel.IconId);
            SetText(bundleItemModel.Text);
        }
    }
}
