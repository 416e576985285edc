/*
 * Holds cryptex reward templates and key-value settings, copied from arrays into lists. Templates
 * for a variant are selected by comparing their Type with the variant's enum name, and the variant
 * defaults to Standard.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using LoadableContent.Core;
using Offers;

namespace LoadableContent.CryptexGD.GameData
{
    public class CryptexConfigContainer : ILCConfig
    {
        public List<CryptexTemplate> Templates;
        public List<CryptexSettingTemplate> Settings;

        public CryptexConfigContainer(CryptexTemplate[] data, CryptexSettingTemplate[] settings)
        {
            Templates = data.ToList();
            Settings = settings.ToList();
        }

        public string GetSetting(CryptexSettings setting)
        {
            return Settings.Find(template => template.SettingId == setting).Value;
        }

        public List<CryptexTemplate> GetConfig(CryptexVariant variant = CryptexVariant.Standard)
        {
            // A template matches when its Type equals the enum member's name as ToString renders
            // it, for example "Standard".
            return Templates.FindAll(template => template.Type.Equals(variant.ToString()));
        }
    }
}
