using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public class SignatureLoader
{
    private Action signatureLoadedCallback;

    public void Load(string playerId, Action callback)
    {
        if (string.IsNullOrEmpty(playerId))
        {
            return;
        }

        if (GameServer.Instance.hasSign)
        {
            return;
        }

        signatureLoadedCallback = callback;

        Dictionary<string, string> dictionary = new Dictionary<string, string>()
        {
            {"userId", playerId},
            {"id", playerId},
            {"reqId", "0:"},
            {"game", "sytarex"},
            {"sn", "fb"},
            {"table", "state"}
        };

        GameServer.Instance.LoadSignature(dictionary, onSignatureLoaded, onSignatureFault);
    }

    private void onSignatureLoaded(ServerResponce response)
    {
        SLResponse signature = null;
        try
        {
            XmlSerializer serializer = new XmlSerializer(typeof(SLResponse));
            using (System.IO.TextReader reader = new System.IO.StringReader(response.ToString()))
            using (XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
            {
                signature = (SLResponse)serializer.Deserialize(xmlReader);
            }
        }
        catch (Exception)
        {
        }

        if (signature != null)
        {
            string time = signature.TimeS;
            GameServer.Instance.sign = time.Substring(time.Length - 6, 5);
            signatureLoadedCallback.CallSafe();
        }
    }

    private void onSignatureFault(ServerErrorResponce response)
    {
        Debug.LogError("Signature loading fault " + response.Error);
    }

    [XmlRoot(ElementName = "response")]
    public class SLResponse
    {
        [XmlElement(ElementName = "time")]
        public string Time
        {
            get;
            set;
        }

        [XmlElement(ElementName = "timeS")]
        public string TimeS
        {
            get;
            set;
        }
    }
}
