// Stand-in for the WinRT XAML property system (Windows.UI.Xaml), which Mono lacks: each object keeps
// its own values of registered properties, and a value never set reads as the registered default.
using System;
using System.Collections.Generic;

namespace Windows.UI.Xaml
{
    /// <summary>
    /// The default value of a registered property.
    /// </summary>
    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue)
        {
            DefaultValue = defaultValue;
        }

        public object DefaultValue { get; }
    }

    /// <summary>
    /// A property registered for an owner type.
    /// </summary>
    public class DependencyProperty
    {
        private DependencyProperty(PropertyMetadata metadata)
        {
            Metadata = metadata;
        }

        internal PropertyMetadata Metadata { get; }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return new DependencyProperty(typeMetadata);
        }
    }

    /// <summary>
    /// An object whose property values live in a per-object store.
    /// </summary>
    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> m_values = new Dictionary<DependencyProperty, object>();

        public object GetValue(DependencyProperty dp)
        {
            return m_values.TryGetValue(dp, out object value) ? value : dp.Metadata?.DefaultValue;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            m_values[dp] = value;
        }
    }
}
