/*
 * Makes Json.NET read and write objects through their instance fields, public and private, instead
 * of their properties. GetSerializableMembers supplies those fields, and CreateProperties forces
 * field serialization mode so the base resolver builds its JSON properties from them.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Collections.Generic;
using System.Reflection;

namespace Welrafen.Helpers.JSON
{
    public class CustomFieldResolver : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(System.Type objectType)
        {
            BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
            // Static fields are left out because BindingFlags.Static is not included.
            FieldInfo[] fields = objectType.GetFields(bindingFlags);
            var list = new List<MemberInfo>();
            for (int i = 0; i < fields.Length; i++)
            {
                list.Add(fields[i]);
            }
            return list;
        }

        protected override IList<JsonProperty> CreateProperties(System.Type type, MemberSerialization memberSerialization)
        {
            // Replaces whatever mode the type asked for, such as OptOut, with Fields.
            return base.CreateProperties(type, MemberSerialization.Fields);
        }
    }
}
