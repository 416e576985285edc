/*
 * Manifest entry that also reads a preloader flag from the entry element. Its URL properties
 * return their backing fields, which keep their empty initial values because the urls branch
 * assigns nothing.
 */
using System;
using System.Xml;
using UnityEngine;

namespace Welrafen.MCMU.Managers.Manifest.Entries
{
	[System.Serializable]
	public class LoadableEntry : ManifestEntry
	{
		public string Url
		{
			get
			{
				return this._url;
			}
		}

		public string UrlDownScale
		{
			get
			{
				return this._urlDownScale;
			}
		}

		public bool Preloader
		{
			get
			{
				return this._preloader;
			}
		}

		public override void Initialize(XmlElement xml)
		{
			base.Initialize(xml);
			// A missing attribute means false; a value that is not true or false text makes
			// Boolean.Parse throw.
			this._preloader = (xml.HasAttribute("preloader") && Boolean.Parse(xml.Attributes["preloader"].Value));
		}

		protected override void ParseChildNode(XmlElement childNode)
		{
			base.ParseChildNode(childNode);
			if (childNode.Name == "urls")
			{
			}
		}

		public string GetUrl(bool downScale)
		{
			return string.Empty;
		}

		public string _url = string.Empty;

		public string _urlDownScale = string.Empty;

		public bool _preloader;
	}
}
