using System;
using UnityEngine;

[Serializable]
public class ServerConfigData
{
    [Serializable]
    public class UrlsConfigData
    {
        public readonly string remoteConfig;
        public readonly string stateSync;
        public readonly string signatureLoader;
        public readonly string messagesBalancer;
        public readonly string stateGameCenterSync;
        public readonly string versionLoader;
        public readonly string paymentVerifier;
        public readonly string subscription_service;
        public readonly string appleVerifyReceipt;
        public readonly string androidPaymentVerifier;
        public readonly string offersHome;
        public readonly string manifestURL;
        public readonly string mephistoAdminServlet;
        public readonly string dynamicAbTests;
        public readonly string leaderboards;
        public readonly string supportAttachment;
        public readonly string neighborhoodServer;
        public readonly string replays;
        public readonly string bgs;
        public readonly string supportAttachmentServer;
        public readonly string saviourURL;
        public readonly string chargerURL;
        public readonly string termsOfUseURL;
        public readonly string staticURL;
    }

    [SerializeField] private string levelsSpecial;
    [SerializeField] private string levelsCollector;
    [SerializeField] private string levels;
    [SerializeField] private UrlsConfigData prod;
    [SerializeField] private UrlsConfigData staging;

    private UrlsConfigData _currentUrlsData;

    public string LevelsSpecial
    {
        get
        {
            return this.levelsSpecial;
        }
    }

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
