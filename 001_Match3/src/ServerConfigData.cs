/*
 * Holds server settings whose SerializeField fields Unity serialization can fill: three
 * level-related strings and two full URL sets, one for production and one for staging. SetUrlBase
 * copies a reference to one of the two sets into _currentUrlsData, and every URL accessor below
 * reads from that set. The Levels, LevelsCollector and LevelsSpecial strings do not depend on the
 * chosen set.
 */
using System;
using UnityEngine;

[Serializable]
public class ServerConfigData
{
    /// <summary>
    /// One environment's endpoints; SetUrlBase selects an instance of this class as a whole.
    /// </summary>
    [Serializable]
    public class UrlsConfigData
    {
        public string remoteConfig;
        public string stateSync;
        public string signatureLoader;
        public string messagesBalancer;
        public string stateGameCenterSync;
        public string versionLoader;
        public string paymentVerifier;
        public string subscription_service;
        public string appleVerifyReceipt;
        public string androidPaymentVerifier;
        public string offersHome;
        public string manifestURL;
        public string mephistoAdminServlet;
        public string dynamicAbTests;
        public string leaderboards;
        public string supportAttachment;
        public string neighborhoodServer;
        public string replays;
        public string bgs;
        public string supportAttachmentServer;
        public string saviourURL;
        public string chargerURL;
        public string termsOfUseURL;
        public string staticURL;
    }

    [SerializeField] private string levelsSpecial;
    [SerializeField] private string levelsCollector;
    [SerializeField] private string levels;
    [SerializeField] private UrlsConfigData prod;
    [SerializeField] private UrlsConfigData staging;

    /// <summary>
    /// Not serialized, so it stays null until SetUrlBase runs; the URL accessors dereference it and
    /// throw NullReferenceException before then.
    /// </summary>
    private UrlsConfigData _currentUrlsData;

    public string LevelsSpecial
    {
        get
        {
            return this.levelsSpecial;
        }
    }

    /// <summary>
    /// A value other than Production or Staging, such as a cast integer, leaves the current set
    /// unchanged.
    /// </summary>
    public void SetUrlBase(ServerDataType type)
    {
        if (type == ServerDataType.Production)
        {
            _currentUrlsData = prod;
        }
        else if (type == ServerDataType.Staging)
        {
            _currentUrlsData = staging;
        }
    }

    public UrlsConfigData CurrentUrlsData { get { return _currentUrlsData; } }

    public string GetInAppPaymentVerifierUrl()
    {
        return _currentUrlsData.paymentVerifier;
    }

    /// <summary>
    /// Appends postfix with no separator, so a base ending in /sub and postfix /status yield a URL
    /// ending in /sub/status.
    /// </summary>
    public string GetSubscriptionServiceURL(string postfix)
    {
        return _currentUrlsData.subscription_service + postfix;
    }

    public string GetMessageURI()
    {
        return _currentUrlsData.messagesBalancer + "/adapters/messaging";
    }

    public string LevelsCollector
    {
        get
        {
            return this.levelsCollector;
        }
    }

    public string Levels
    {
        get
        {
            return this.levels;
        }
    }

    public string SupportAttachmentServer
    {
        get
        {
            return this._currentUrlsData.supportAttachmentServer;
        }
    }

    public string SaviourURL
    {
        get
        {
            return _currentUrlsData.saviourURL;
        }
    }

    public string ChargerURL
    {
        get
        {
            return _currentUrlsData.chargerURL;
        }
    }

    public string StaticURL
    {
        get
        {
            return _currentUrlsData.staticURL;
        }
    }

    public string TermsOfUseURL
    {
        get
        {
            return _currentUrlsData.termsOfUseURL;
        }
    }
}
