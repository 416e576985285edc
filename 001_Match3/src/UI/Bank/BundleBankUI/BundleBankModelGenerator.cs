/*
 * Builds the bank window's two offer sets from game data and the player's payment history: a short
 * standard set and a fuller set shown after "more offers". For each set, the ids come from the
 * first template whose payment thresholds the player passes. Each id then becomes a display model
 * (gold, bundle or free subscription) whose click starts a purchase or opens the premium window.
 * Subscription template lists are used only when subscriptions were requested, premium is inactive
 * and the premium manager reports subscriptions enabled. The public Generate also strips offer
 * badges from bundles in the standard set.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Utils.LocaleData;

namespace UI.Bank.BundleBankUI {
    public class BundleBankModelGenerator {
        private readonly GameSession _gameSession;
        /// <summary>
        /// When false, the plain per-mode template lists are always used; when true, the
        /// subscription lists are chosen only if premium is inactive and subscriptions are enabled.
        /// </summary>
        private readonly bool _subscriptions;

        public BundleBankModelGenerator(GameSession gameSession, bool subscriptions) {
            _gameSession = gameSession;
            _subscriptions = subscriptions;
        }

        /// <summary>
        /// Both sets are built by Standard; afterwards bundle tiles in the standard set lose their
        /// BestValue/Popular type, so only the full set shows those badges.
        /// </summary>
        public Models.FullBundleBankModel Generate(string mode) {
            Models.FullBundleBankModel result = Standard(mode);
            
            foreach (Models.BundleElementBankModel bundle in result.Standard.Bundles) {
                // Entries that are not BundleModel are left unchanged.
                Models.BundleModel bundleModel = bundle as Models.BundleModel;
                
                if (bundleModel != null) {
                    bundleModel.OfferType = Welrafen.MCMU.GD.BankOfferType.None;
                }
            }
            
            return result;
        }

        /// <summary>
        /// Templates are tried in the order game data returns them, and only the first match
        /// contributes ids; with no match the result is an empty array and the standard set has no
        /// tiles.
        /// </summary>
        private string[] GetStandardPack(string mode) {
            List<string> result = new List<string>();

            // RealSpentDate of 0 means no real payment is recorded, so the day count stays at
            // long.MaxValue and every MinLastPaymentDays check passes.
            long daysWithNoPayments = long.MaxValue;

            if (_gameSession.PlayerProgress.PaymentsState.RealSpentDate != 0) {
                // Integer division truncates to whole days, e.g. 200000 seconds since the last
                // spend gives 2 days.
                daysWithNoPayments = (Utils.TimeMachine.NowUnixSeconds(true) -
                                      _gameSession.PlayerProgress.PaymentsState.RealSpentDate) / 86400L;
            }

            List<Welrafen.MCMU.GD.FoldedBundleBankTemplate> templates;

            if (_subscriptions && !_gameSession.PlayerProgress.PremiumState.IsActive &&
                _gameSession.PremiumManager.IsSubscriptionsEnabled()) {
                templates = _gameSession.GameData.GetFoldedBundleBankTemplates_WithSub();
            }
            else {
                templates = _gameSession.GameData.GetFoldedBundleBankTemplates(mode);
            }

            foreach (Welrafen.MCMU.GD.FoldedBundleBankTemplate template in templates) {
                // The template's window is passed in seconds, e.g. MinMaxPaymentDays of 7 becomes
                // 604800.
                float maxPayment = _gameSession.PlayerProgress.PaymentsState.GetPaymentMax(template.MinMaxPaymentDays * 86400L);
                
                // Both checks must pass, and the payment check is strict, so a maxPayment exactly
                // equal to MinMaxPayment does not match.
                if (template.MinLastPaymentDays <= daysWithNoPayments && maxPayment > template.MinMaxPayment) {
                    result.AddRange(template.ParsedBundlesIDs);
                    
                    break;
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Uses the same first-match selection as GetStandardPack, but over unfolded templates and
        /// with only the payment threshold checked; there is no days-since-payment condition.
        /// </summary>
        private string[] GetFullPack(string mode) {
            List<string> result = new List<string>();
            List<Welrafen.MCMU.GD.UnfoldedBundleBankTemplate> templates;
            if (_subscriptions && !_gameSession.PlayerProgress.PremiumState.IsActive &&
                _gameSession.PremiumManager.IsSubscriptionsEnabled()) {
                templates = _gameSession.GameData.GetUnfoldedBundleBankTemplates_WithSub();
            }
            else {
                templates = _gameSession.GameData.GetUnfoldedBundleBankTemplates(mode);
            }

            foreach (Welrafen.MCMU.GD.UnfoldedBundleBankTemplate template in templates) {
                if (_gameSession.PlayerProgress.PaymentsState.GetPaymentMax(template.MinMaxPaymentDays * 86400L) > template.MinMaxPayment) {
                    result.AddRange(template.ParsedBundlesIDs);
                    
                    break;
                }
            }
            
            return result.ToArray();
        }

        /// <summary>
        /// Each model is sent to Bundles or SimpleBundles by its type through Add, and the simple
        /// tiles are then reordered for the two-row grid.
        /// </summary>
        private Models.BundleBankModel Generate(IEnumerable<string> standard, string mode) {
            Models.BundleBankModel result = new Models.BundleBankModel();

            foreach (string bundleId in standard) {
                Models.BundleElementBankModel model = GenerateModel(bundleId, mode);

                if (model != null) {
                    result.Add(model);
                }
            }

            result.SortSimplePacksByColumns();
            
            return result;
        }

        private Models.BundleBankModel GenerateFull(string mode) {
            string[] ids = GetFullPack(mode);

            return Generate(ids, mode);
        }

        /// <summary>
        /// The kind of tile is chosen from the product. A subscription product gives a
        /// free-subscription tile priced from the weekly template. Exactly one reward gives a gold
        /// tile. Several rewards give a bundle tile. A product with no rewards throws.
        /// </summary>
        private Models.BundleElementBankModel GenerateModel(string bundleId, string mode) {
            Welrafen.MCMU.GD.BundleBankTemplate gd = _gameSession.GameData.BundleBankTemplates(bundleId);
            var product = _gameSession.GameData.GetInAppProductTemplate(gd.InAppProductTemplate);
            string price = _gameSession.InAppGameManager.GetProductById(product.AppPID).GetPriceString();

            if (product.Type == Welrafen.MCMU.GD.InAppType.Subscription) {
                var subscriptionTemplate = _gameSession.PremiumManager.GetWeeklyTemplate();
                var subscriptionPrice = _gameSession.InAppGameManager.GetPrice(subscriptionTemplate);

                return new Models.FreeSubscriptionModel(_gameSession.PlayerProgress.AirBalloonState.GetInitialRubyRewardCount(), subscriptionPrice) {
                    OnClick = () => OnBuySubscription(_gameSession)
                };
            }
            // The gold tile shows RewardRuby whatever its single reward is; a bundle tile shows
            // the ruby amount as Count and lists only the non-ruby rewards as item lines.
            int rewardSize = product.Rewards.Count;
            int rubyReward = product.RewardRuby();

            if (rewardSize == 1) {
                return new Models.GoldModel() {
                    Count = rubyReward,
                    ButtonText = price,
                    OnClick = () => Buy(_gameSession, product, mode)
                };
            }

            if (rewardSize > 1) {
                return new Models.BundleModel {
                    Title = gd.Title,
                    Count = rubyReward,
                    ButtonText = price,
                    IconId = product.Icon,
                    OfferType = gd.OfferType,
                    Items = product.Rewards
                        .Where((reward, j) => reward.Id != Utils.Constants.Items.Ruby)
                        .Select((reward, j) => {
                            // Each item line takes its icon and localized count text from the
                            // short reward description.
                            RewardDescription description =
                                RewardHelper.GetRewardDescription(reward, RewardHelper.RewardDescriptionType.SHORT,
                                    padding: 46);
                            
                            return new Models.BundleItemModel {
                                Text = description.Count.Localize(),
                                IconId = description.Icon,
                            };
                        })
                        .ToList(),
                    OnClick = () => Buy(_gameSession, product, mode)
                };
            }

            // Reached only when the product's reward list is empty.
            throw new System.ArgumentOutOfRangeException();
        }

        /// <summary>
        /// Both sets are built on every call, including the full set, which is shown only if the
        /// player opens "more offers".
        /// </summary>
        private Models.FullBundleBankModel Standard(string mode) {
            string[] ids = GetStandardPack(mode);
            var simple = Generate(ids, mode);
            var full = GenerateFull(mode);

            return new Models.FullBundleBankModel {
                Standard = simple,
                Full = full
            };
        }

        /// <summary>
        /// When in-app purchase is unavailable, the player sees the no-internet notice and no
        /// purchase starts; otherwise the purchase info carries the bank mode along with the
        /// product.
        /// </summary>
        private static void Buy(GameSession gameSession, Welrafen.MCMU.GD.InAppProductTemplate template, string mode) {
            gameSession.FSM.State.PlayButtonSound();
            
            if (!gameSession.DeviceManager.IsInAppPurchaseAvailable) {
                gameSession.FSM.State.ShowNoInternet(NoInternetEvent.NO_INTERNET_REASON);
                
                return;
            }

            var info = new Welrafen.MCMU.Managers.InApp.PurchaseInfo_Bank(template, mode);
            gameSession.InAppGameManager.Purchase(info);
        }

        /// <summary>
        /// The bundle bank window is closed before the availability check, so it closes even when
        /// the no-internet notice is shown instead of the premium window.
        /// </summary>
        private static void OnBuySubscription(GameSession gameSession) {
            gameSession.FSM.State.PlayButtonSound();
            UiManager.GetUI<BundleBankUI>(false).Close();
            
            if (!gameSession.DeviceManager.IsInAppPurchaseAvailable) {
                gameSession.FSM.State.ShowNoInternet(NoInternetEvent.NO_INTERNET_REASON);
                
                return;
            }

            gameSession.PremiumManager.ShowCurrentWindow();
        }
    }
}
