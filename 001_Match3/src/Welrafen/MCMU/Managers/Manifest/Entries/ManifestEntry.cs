/*
 * Builds a manifest entry from an XML entry element. Initialize reads the required id, campaignId,
 * type and version attributes, then hands each child to ParseChildNode. A distribution child fills
 * the schedule fields, converting its millisecond values to seconds. The content directory, skin
 * path and full id are all derived from the type and the campaign id.
 */
using System;
using System.Xml;
using Welrafen.MCMU.Managers.Manifest.Data;
using UnityEngine;

namespace Welrafen.MCMU.Managers.Manifest.Entries
{
	[System.Serializable]
	public class ManifestEntry : IManifestEntry
	{
		public string TemplateId
		{
			get
			{
				return this._templateId;
			}
		}

		public string CampaignId
		{
			get
			{
				return this._campaignId;
			}
		}

		public long Till
		{
			get
			{
				return this._till;
			}
		}

		public long From
		{
			get
			{
				return this._from;
			}
		}

		public int Duration
		{
			get
			{
				return this._duration;
			}
		}

		public int Version
		{
			get
			{
				return this._version;
			}
		}

		public bool Active
		{
			get
			{
				return this._active;
			}
		}

		public string Type
		{
			get
			{
				return this._type;
			}
		}

		public string Audience
		{
			get
			{
				return this._audience;
			}
		}

		public float Promo
		{
			get
			{
				return this._promo;
			}
		}

		public string Distribution
		{
			get
			{
				return this._distribution;
			}
		}

		public virtual void Initialize(XmlElement xml)
		{
			// A missing id, campaignId, type or version attribute yields null here, so reading
			// Value throws; version must also parse as an int.
			this._templateId = xml.Attributes.GetNamedItem("id").Value;
			this._campaignId = xml.Attributes.GetNamedItem("campaignId").Value;
			this._type = xml.Attributes["type"].Value;
			this._version = Int32.Parse(xml.Attributes["version"].Value);
			// Every child is cast to XmlElement, so a text or comment child node throws
			// InvalidCastException.
			foreach (XmlElement childNode in xml.ChildNodes)
			{
				this.ParseChildNode(childNode);
			}
		}

		protected virtual void ParseChildNode(XmlElement childNode)
		{
			if (childNode.Name == "distribution")
			{
				this._distribution = childNode.Attributes["type"].Value;
				this._audience = ((!childNode.HasAttribute("audience")) ? string.Empty : childNode.Attributes["audience"].Value);
				// Promo is divided by 1000 and floored, so "2500" becomes 2.
				this._promo = ((!childNode.HasAttribute("promo")) ? 0f : Mathf.Floor(Single.Parse(childNode.Attributes["promo"].Value) / 1000f));
				// From and till are milliseconds converted to seconds, for example 5000 becomes 5;
				// a permanent distribution sets both to 0 and needs neither attribute.
				this._from = ((!(this._distribution == "permanent")) ? (Int64.Parse(childNode.Attributes["from"].Value) / 1000L) : 0L);
				this._till = ((!(this._distribution == "permanent")) ? (Int64.Parse(childNode.Attributes["till"].Value) / 1000L) : 0L);
				if (childNode.HasAttribute("duration"))
				{
					this._duration = Int32.Parse(childNode.Attributes["duration"].Value);
					// A duration of 0 becomes -1, and any other value is converted from
					// milliseconds, so 86400000 becomes 86400; without the attribute the duration
					// stays 0.
					this._duration = ((this._duration == 0) ? -1 : (this._duration / 1000));
				}
				this._active = (childNode.HasAttribute("active") && Boolean.Parse(childNode.Attributes["active"].Value));
			}
		}

		public virtual string GetFullID()
		{
			// For example, type special_event with campaign abc gives "special_event:abc".
			return this._type + ":" + this._campaignId;
		}

		public string GetPath()
		{
			return ManifestConfig.GetContentDirectory(this._type, this._campaignId);
		}

		public virtual string GetSkinPath(string name)
		{
			return string.Format("skin://feature/{0}/{1}/{2}/", this._type, this._campaignId, name);
		}

		public const string PERMANENT = "permanent";

		public const string FIXED = "fixed";

		public const string FLOAT = "float";

		public string _templateId;

		public string _campaignId;

		public string _type;

		public int _version;

		public bool _active;

		public string _distribution;

		public string _audience;

		public float _promo;

		public long _till;

		public long _from;

		public int _duration;
	}
}
