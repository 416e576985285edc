/*
 * Holds one offer set, split into large bundle tiles and simple tiles, and reorders the simple
 * tiles for a two-row column layout.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;

namespace UI.Bank.BundleBankUI.Models {
    [Serializable]
    public class BundleBankModel {
        private const int ROWS_COUNT = 2;
        
        public List<BundleElementBankModel> Bundles = new List<BundleElementBankModel>();
        public List<SimpleBundleModel> SimpleBundles = new List<SimpleBundleModel>();

        /// <summary>
        /// Models of type SimpleBundleModel go to SimpleBundles; all other models go to Bundles.
        /// </summary>
        public void Add(BundleElementBankModel model) {
            switch (model) {
                case SimpleBundleModel _: {
                    SimpleBundles.Add(model as SimpleBundleModel);

                    break;
                }
                default: {
                    Bundles.Add(model);

                    break;
                }
            }
        }

        /// <summary>
        /// Groups the tiles into columns of two in list order, then rebuilds the list row by row.
        /// For example, A B C D E becomes the columns [A,B], [C,D], [E] and then A C E B D. An
        /// empty list stays empty.
        /// </summary>
        public void SortSimplePacksByColumns() {
            List<List<SimpleBundleModel>> columns = new List<List<SimpleBundleModel>>();

            // The column count is the count divided by the row count, rounded up, e.g. 5 tiles
            // give 3 columns.
            for (int i = 0, C = UnityEngine.Mathf.CeilToInt(SimpleBundles.Count / (float)ROWS_COUNT); i < C; i++) {
                columns.Add(new List<SimpleBundleModel>());
            }

            columns.Do_iter(column => {
                for (int i = 0; i < ROWS_COUNT; i++) {
                    if (SimpleBundles.Count == 0) {
                        break;
                    }
                    
                    column.Add(SimpleBundles[0]);
                    SimpleBundles.RemoveAt(0);
                }
            });
            
            for (int i = 0; i < ROWS_COUNT; i++) {
                columns.Do_iter(column => {
                    if (column.Count > 0) {
                        SimpleBundles.Add(column[0]);
                        column.RemoveAt(0);
                    }
                });
            }
        }
    }
}
