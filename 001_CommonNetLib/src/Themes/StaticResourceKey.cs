/*
 * Defines a WPF resource key that pairs a type with a string key. ResourceKey requires each
 * subclass to supply an Assembly, and this one reports the assembly of the stored type.
 */
using System;
using System.Windows;
using System.Reflection;

namespace CommonNetLib.Themes
{
    public sealed class StaticResourceKey : ResourceKey
    {
        private readonly String _key;
        private readonly Type _type;

        public String Key
        {
            get
            {
                return _key;
            }
        }

        public Type Type
        {
            get
            {
                return _type;
            }
        }

        /// <summary>
        /// Neither argument is checked; with a null type, reading Assembly throws a
        /// NullReferenceException.
        /// </summary>
        public StaticResourceKey(Type type, String key)
        {
            _type = type;
            _key = key;
        }

        public override Assembly Assembly
        {
            get
            {
                return _type.Assembly;
            }
        }
    } 
}
