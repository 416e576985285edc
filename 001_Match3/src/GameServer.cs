using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Server;
using UnityEngine;
using UnityEngine.Networking;
using Welrafen.MCMU.GD;

/// <summary>
/// Клиент игрового сервера: запросы строятся из параметров и уходят по адресам из Data/servers-config.
/// Когда сервер не отвечает, вызывается обработчик ошибки (ServerErrorResponce.NoConnection).
/// </summary>
public class GameServer
{
    private static GameServer _instance;

    public static GameServer Instance => _instance ??= new GameServer();

    public static ServerConfig Config => ServerConfig.Instance;

    public GameSession gs;
    public string sign;

    public bool hasSign => !string.IsNullOrEmpty(sign);

    private PlayerProgress _playerProgress;
    private GameData _gameData;

    public void Init(PlayerProgress playerProgress, GameData gameData)
    {
        _playerProgress = playerProgress;
        _gameData = gameData;
    }

    public static URLRequest CreateURLRequest(Dictionary<string, string> parameters, bool signed = true, string uri = null)
    {
        var request = new URLRequest(parameters);
        if (signed && Instance.hasSign)
            request.AddParameter("sign", Instance.sign);
        if (uri != null)
            request.SetUri(uri);
        return request;
    }

    public void SyncAndLoadPlayerProfile(Dictionary<string, string> parameters, Action<ServerResponce> onSuccess, Action<ServerErrorResponce> onError)
    {
        CreateURLRequest(parameters, false, Config.SynchroURL)
            .SetSuccesCallback(onSuccess)
            .SetErrorCallback(onError)
            .SendPost("SyncAndLoadPlayerProfile");
    }

    public void LoadSignature(Dictionary<string, string> parameters, Action<ServerResponce> onSuccess, Action<ServerErrorResponce> onError)
    {
        CreateURLRequest(parameters, false, Config.Config.signatureLoader)
            .SetSuccesCallback(onSuccess)
            .SetErrorCallback(onError)
            .SendPost("LoadSignature");
    }

    public void VerifyPurchasedInApp(Dictionary<string, string> parameters, bool isSubscription, Action<ServerResponce> onSuccess, Action<ServerErrorResponce> onError)
    {
        CreateURLRequest(parameters, false, isSubscription ? Config.SubscriptionURL : Config.VerificationURL)
            .SetSuccesCallback(onSuccess)
            .SetErrorCallback(onError)
            .SendPost("VerifyPurchasedInApp");
    }

    public void RefreshSubscriptionMetadata(Dictionary<string, string> parameters)
    {
        CreateURLRequest(parameters, false, Config.SubscriptionURL)
            .SendPost("RefreshSubscriptionMetadata");
    }

    public class URLRequest
    {
        private readonly Dictionary<string, string> _parameters;
        private string _uri;
        private byte[] _uploadData;
        private string _contentType;
        private Action<ServerResponce> _onSuccess;
        private Action<ServerErrorResponce> _onError;

        public URLRequest(Dictionary<string, string> parameters)
        {
            _parameters = parameters != null ? new Dictionary<string, string>(parameters) : new Dictionary<string, string>();
        }

        public URLRequest AddParameter(string key, string value)
        {
            _parameters[key] = value;
            return this;
        }

        public URLRequest SetUri(string uri)
        {
            _uri = uri;
            return this;
        }

        public URLRequest SetUploadData(byte[] data, string contentType)
        {
            _uploadData = data;
            _contentType = contentType;
            return this;
        }

        public URLRequest SetSuccesCallback(Action<ServerResponce> callback)
        {
            _onSuccess = callback;
            return this;
        }

        public URLRequest SetErrorCallback(Action<ServerErrorResponce> callback)
        {
            _onError = callback;
            return this;
        }

        public void SendGet(string name, bool logErrors = true)
        {
            var request = new UnityWebRequest(WithQuery(_uri, _parameters), "GET", new DownloadHandlerBuffer(), Upload(_uploadData, _contentType));
            Send(request, name, logErrors);
        }

        public void SendPost(string name, bool logErrors = true)
        {
            var request = _uploadData != null
                ? new UnityWebRequest(WithQuery(_uri, _parameters), "POST", new DownloadHandlerBuffer(), Upload(_uploadData, _contentType))
                : new UnityWebRequest(_uri, "POST", new DownloadHandlerBuffer(),
                    Upload(Encoding.UTF8.GetBytes(Encode(_parameters)), "application/x-www-form-urlencoded"));
            Send(request, name, logErrors);
        }

        private void Send(UnityWebRequest request, string name, bool logErrors)
        {
            request.SendWebRequest().completed += operation =>
            {
                if (request.isNetworkError || request.isHttpError)
                {
                    if (logErrors)
                        Debug.LogWarning($"{name}: {request.error} ({_uri})");
                    _onError?.Invoke(new ServerErrorResponce(request.isNetworkError ? ServerErrorResponce.NoConnection : ServerErrorResponce.HttpError, request.error));
                }
                else
                {
                    _onSuccess?.Invoke(new ServerResponce(request.downloadHandler.text));
                }
                request.Dispose();
            };
        }

        private static UploadHandler Upload(byte[] data, string contentType)
        {
            if (data == null)
                return null;
            return new UploadHandlerRaw(data) { contentType = contentType };
        }

        private static string WithQuery(string uri, Dictionary<string, string> parameters)
        {
            if (parameters.Count == 0)
                return uri;
            return uri + (uri != null && uri.Contains("?") ? "&" : "?") + Encode(parameters);
        }

        private static string Encode(Dictionary<string, string> parameters)
        {
            return string.Join("&", parameters.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? string.Empty)));
        }
    }
}
