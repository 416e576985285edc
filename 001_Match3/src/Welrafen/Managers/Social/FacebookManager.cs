/*
 * Single shared wrapper around the Facebook SDK: it initializes the SDK, logs in, loads the
 * current profile and friends, sends app requests and logs events. With autologin and profile
 * loading, control runs from Initialize to Login to LoadUserProfile to LoadUserFriends, and each
 * step passes the same callback on. The caller therefore hears true only after friends arrive, and
 * false from whichever step fails. The cached user and friends stay null until their loads
 * succeed, and each successful reload replaces them.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Welrafen.Analytics;
using Events.UIEvents;
using Facebook.Unity;
using UnityEngine;
using AccessToken = Facebook.Unity.AccessToken;

namespace Welrafen.Managers.Social
{
    public class FacebookManager
    {
        private static FacebookManager _instance;

        private FBUser _user;
        private FBFriendsCollection _friends;

        private FacebookManager()
        {
        }

        /// <summary>
        /// Created on first access. The private constructor means this is the only way to get an
        /// instance.
        /// </summary>
        public static FacebookManager Instance => _instance = _instance ?? new FacebookManager();

        /// <summary>
        /// Invoked after an interactive login succeeds, not when Login finds an existing session.
        /// It runs once the profile load has started, not after it completes.
        /// </summary>
        public Action OnLoginSuccess { get; set; }
        
        /// <summary>
        /// Авторизован ли пользователь
        /// </summary>
        public bool IsAuthenticated => FB.IsInitialized && FB.IsLoggedIn;
        
        /// <summary>
        /// Коллекция пользователей-друзей
        /// </summary>
        public FBFriendsCollection Friends => _friends;
        /// <summary>
        /// Случайный пользователь-друг
        /// </summary>
        public FBUser RandomFriend => _friends.All.UnityRandomElement();
        
        /// <summary>
        /// Профиль текущего пользователя
        /// </summary>
        public FBUser User => _user;

        /// <summary>
        /// Инициализация обертки Facebook
        /// </summary>
        /// <param name="autologin">автоматически авторизировать под текущим аккаунтом соц сети</param>
        public void Initialize(Action<bool> callback, bool autologin = true)
        {
            // FB.Init finishes asynchronously. The lambda then checks IsInitialized again to tell
            // success from failure.
            if (!FB.IsInitialized)
            {
                // OnHideUnity is passed as the SDK's hide-Unity handler, so game time pauses while
                // the SDK covers the app.
                FB.Init(() =>
                {
                    if (FB.IsInitialized)
                    {
                        Debug.Log("FB Initialized!");
                        if (autologin)
                        {
                            // Login reports through callback, so the result arrives only after
                            // login and the profile and friends loads.
                            Login(callback);
                        }
                        else
                        {
                            callback.Invoke(true);
                        }

                        // Skipped in the editor. In builds it runs right after login starts,
                        // before that login has finished.
                        if (!Application.isEditor)
                        {
                            FB.ActivateApp();
                        }

                        // Runs after every successful init, whether or not autologin was
                        // requested.
                        FBAUserPropertiesHelper.SetUserId();
                        FBAUserPropertiesHelper.TrySetUserProperties();
                    }
                    else
                    {
                        callback.Invoke(false);
                        Debug.LogWarning("FB Not Initialized!");
                    }
                }, OnHideUnity);
            }
            else
            {
                // When the SDK is already initialized, only SetUserId is called, and the app is
                // activated only when autologin is on.
                Debug.LogError("FB already initialized");
                FBAUserPropertiesHelper.SetUserId();
                
                if (autologin)
                {
                    Login(callback);
                    if (!Application.isEditor)
                    {
                        FB.ActivateApp();
                    }
                }
                else
                {
                    // callback may be null only on this branch. The other branches invoke it
                    // directly.
                    callback?.Invoke(true);
                }
            }
        }

        /// <summary>
        /// Осуществить выход из аккаунта соц сети(разлогиниться)
        /// Пользователь перестает быть авторизован
        /// </summary>
        public void Logout()
        {
            // Does nothing unless the SDK is initialized and a user is logged in.
            if (IsAuthenticated)
            {
                FB.LogOut();
            }
        }

        /// <summary>
        /// Авторизовать аккаунт соц сети(залогиниться)
        /// </summary>
        /// <param name="loadProfile"></param>
        public void Login(Action<bool> callback, bool loadProfile = true)
        {
            // An existing session skips the permission dialog: the profile is reloaded, or true is
            // reported at once, and OnLoginSuccess is not raised.
            if (IsLoggedIn())
            {
                Debug.Log("Facebook already Logined! userId:" + AccessToken.CurrentAccessToken.UserId);
                if (loadProfile)
                    LoadUserProfile(callback);
                else
                    callback.Invoke(true);
                return;
            }
            // Asks for the public profile and friends list permissions. user_friends is what lets
            // the me/friends query in LoadUserFriends return friends.
            FB.LogInWithReadPermissions(new List<string>() {"public_profile", "user_friends"}, 
                result => 
            {
                //По факту это либо cancel, либо вернулся результат success
                //Скорее всего, если в логин-процессе произошла ошибка - пользователь уже ничего сделать не сможет
                if (FB.IsLoggedIn)
                {
                    AccessToken aToken = result.AccessToken;
                    Debug.Log("Facebook Login success! userId:" + aToken.UserId);
                    if (loadProfile)
                        LoadUserProfile(callback);
                    else
                        callback.Invoke(true);
                    
                    OnLoginSuccess?.Invoke();
                }
                else
                {
                    // Both a cancelled dialog and a failed login report false. The warning records
                    // which one it was.
                    callback.Invoke(false);
                    Debug.LogWarningFormat("Facebook Login canceled:{0}, error:{1}", result.Cancelled, result.Error);
                }

            });
        }

        /// <summary>
        /// Reads the SDK's login state without checking initialization, unlike IsAuthenticated.
        /// </summary>
        public bool IsLoggedIn()
        {
            return FB.IsLoggedIn;
        }

        /// <summary>
        /// Загрузить коллекцию друзей пользователя
        /// </summary>
        /// <param name="limit">лимит количества друзей</param>
        /// <param name="callback"></param>
        public void LoadUserFriends(Action<bool> callback, int limit = 50)
        {
            // Example: with limit 50, at most 50 friends come back, each with first name, last
            // name and the installed flag.
            FB.API("me/friends?fields=first_name,last_name,installed&limit="+limit, HttpMethod.GET, result =>
             {
                 if (string.IsNullOrEmpty(result.Error))
                 {
                     // Replaces any earlier collection. On error the previous collection is kept.
                     _friends = JsonUtility.FromJson<FBFriendsCollection>(result.RawResult);
                     callback.Invoke(true);
                 }
                 else
                 {
                     Debug.LogWarning("FB LoadUserProfile error: " + result.Error);
                     callback.Invoke(false);
                 }
             });
        }
        
        /// <summary>
        /// Загрузить профиль пользователя
        /// </summary>
        public void LoadUserProfile(Action<bool> callback, string requestFields = "id,first_name,last_name")
        {
            // The default fields match FBUser's serialized fields. Fields that are not requested
            // keep their defaults, so installed stays false for the current user.
            FB.API("me?fields=" + requestFields, HttpMethod.GET, result =>
            {
                if (string.IsNullOrEmpty(result.Error))
                {
                    // Cleared first, so if FromJson throws, no profile from an earlier load
                    // remains.
                    _user = null;
                    _user = JsonUtility.FromJson<FBUser>(result.RawResult);

                    // Fires before friends load, so listeners cannot rely on Friends yet.
                    UIEventManager.OnEvent(new FacebookEvent("FacebookEvent.USER_PROFILE_LOADED", _user.Id));
                    
                    // Profile success chains into the friends load, and only that load reports
                    // true.
                    LoadUserFriends(callback, 50);
                }
                else
                {
                    Debug.LogWarning("FB LoadUserProfile error: " + result.Error);
                    callback.Invoke(false);
                }
            });
        }

        /// <summary>
        /// Отправить запрос(уведомление) для пользователя(-ей)
        /// </summary>
        public void AppRequest(FBAppRequestData data, Action<bool> callback)
        {
            // With an action type, the request targets ObjectId and sends neither Filters nor
            // ExcludeIds. Without one, it sends filters and excluded ids and no object.
            if (data.OgType.HasValue)
            {
                FB.AppRequest(
                    message: data.Message,
                    actionType: data.OgType.Value,
                    objectId: data.ObjectId,
                    to: data.RecipientIds,
                    data: data.Data,
                    title: data.Title,
                    callback: result =>
                    {
                        // Cancel is checked before Error, so a cancelled dialog reports false and
                        // logs no warning.
                        if (result.Cancelled)
                        {
                            Debug.Log("FB AppReqeust canceled!");
                            callback.InvokeSafe(false);
                        }
                        else if (!string.IsNullOrEmpty(result.Error))
                        {
                            Debug.LogWarning("FB AppRequest error: " + result.Error);
                            callback.InvokeSafe(false);
                        }
                        else
                        {
                            Debug.Log("FB AppReqeust result: " + result.RawResult);
                            callback.InvokeSafe(true);
                        }
                    });
            }
            else
            {
                FB.AppRequest(
                    data.Message,
                    to: data.RecipientIds,
                    filters: data.Filters,
                    excludeIds: data.ExcludeIds,
                    maxRecipients: null,
                    data: data.Data,
                    title: data.Title,
                    callback: result =>
                    {
                        if (result.Cancelled)
                        {
                            Debug.Log("FB AppReqeust canceled!");
                            callback.InvokeSafe(false);
                        }
                        else if (!string.IsNullOrEmpty(result.Error))
                        {
                            Debug.LogWarning("FB AppRequest error: " + result.Error);
                            callback.InvokeSafe(false);
                        }
                        else
                        {
                            Debug.Log("FB AppReqeust result: " + result.RawResult);
                            callback.InvokeSafe(true);
                        }
                    });
            }
        }

        
        /// <summary>
        /// Static, so purchases can be logged without the instance. Before init, the event is
        /// dropped with a warning and not queued.
        /// </summary>
        public static void LogPurchaseEvent(float value, string currency, Dictionary<string, object> parameters = null)
        {
            if(FB.IsInitialized)
            {
                FB.LogPurchase(value, currency, parameters);
            }
            else
            {
                Debug.LogWarning("FB LogPurchaseEvent error! FB not initialized!");
            }
        }

        /// <summary>
        /// Same guard as LogPurchaseEvent. valueObject may be null for events that have no value.
        /// </summary>
        public static void LogAppEvent(string logEvent, float? valueObject = null, Dictionary<string, object> parameters = null)
        {
            if(FB.IsInitialized)
            {
                FB.LogAppEvent(logEvent, valueObject, parameters);
            }
            else
            {
                Debug.LogWarning("FB LogAppEvent error! FB not initialized!");
            }
        }

        private void OnHideUnity(bool isunityshown)
        {
            // Zero freezes time-scaled updates while the SDK hides Unity. When Unity is shown
            // again, timeScale is set to exactly 1, not to any earlier value.
            Time.timeScale = isunityshown ? 1: 0;
        }
    }
}
