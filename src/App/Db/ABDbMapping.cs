/*
 * Builds a per-type table that renames members to JSON names from slash-separated paths, and a
 * Json.NET contract resolver that applies such a table. Each path is walked from JsonDb: a field
 * name followed by "*" steps into that field's type, and "*" steps into the type's last generic
 * argument. So dictionaries yield their value type and lists their element type. The final path
 * segment is the member name that gets renamed.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace App.Db
{
    public class ABDbMapping
    {
        public Dictionary<Type, Dictionary<string, string>> ResolverMap { get; private set; }

        public ABDbMapping(Dictionary<string, string> redirects)
        {
            ResolverMap = new Dictionary<Type, Dictionary<string, string>>();
            foreach(var redirect in redirects)
            {
                var keyTokens = redirect.Key.Split('/');
                var type = GetTokenType(keyTokens);
                if (type == typeof(App.Db.Json.IgnoredType))
                    Console.WriteLine(string.Format("Type {0} found for remap {1}", type, redirect.Key));
                Dictionary<string, string> members;
                if (!ResolverMap.TryGetValue(type, out members))
                {
                    members = new Dictionary<string, string>();
                    ResolverMap[type] = members;
                }
                members[keyTokens[keyTokens.Length - 1]] = redirect.Value;
            }
        }

        public Type GetTokenType(string[] tokens)
        {
            Type type = typeof(App.Db.Json.JsonDb);
            // The last token is skipped because it names the member, not a type to step into.
            for (int i = 0; i < tokens.Length-1; ++i)
            {
                if (tokens[i] == "*")
                {
                    var typeArgs = type.GetGenericArguments();
                    // A type with no generic arguments has nothing to step into, so the path
                    // resolves to IgnoredType. Further "*" tokens keep it there, since IgnoredType
                    // has no generic arguments.
                    if (typeArgs.Length == 2)
                        type = typeArgs[1];
                    else if (typeArgs.Length == 1)
                        type = typeArgs[0];
                    else if (typeArgs.Length == 0)
                        type = typeof(App.Db.Json.IgnoredType);
                }
                else
                {
                    var typeFields = type.GetFields();
                    if(typeFields.Length > 0)
                    {
                        for(int t = 0; t < typeFields.Length; ++t)
                        {
                            // A field name changes the type only when the next token is "*".
                            // Otherwise, or when no field matches, the current type is kept.
                            if (tokens[i] == typeFields[t].Name && tokens[i + 1] == "*")
                            {
                                type = typeFields[t].FieldType;
                            }
                        }
                    }
                }
            }

            return type;
        }
    }

    class DynamicMappingResolver : DefaultContractResolver
    {
        Dictionary<Type, Dictionary<string, string>> memberNameToJsonNameMap;
        public DynamicMappingResolver(Dictionary<Type, Dictionary<string, string>> memberNameToJsonNameMap)
        {
            this.memberNameToJsonNameMap = memberNameToJsonNameMap;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty prop = base.CreateProperty(member, memberSerialization);
            Dictionary<string, string> memberMapping;
            string jsonName;
            // The lookup uses the member's declaring type, so an inherited member is renamed only
            // through the entry for the class that declares it. Members without an entry keep
            // their default name.
            if (memberNameToJsonNameMap.TryGetValue(member.DeclaringType, out memberMapping) 
                && memberMapping.TryGetValue(member.Name, out jsonName))
                prop.PropertyName = jsonName;
            
            return prop;
        }
        
    }

}
