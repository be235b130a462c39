/*
 * A TypeConverter that lets TypeDescriptor turn VideoDevicesConfigurationData into JSON and back,
 * using System.Text.Json with default options. Only string is handled in either direction. Any
 * other source or target type falls to the base class.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text.Json;

namespace Cyteno.CamProps.Configuration;

/// <summary>
/// Converts VideoDevicesConfigurationData to and from its JSON text. A text that is not such JSON
/// throws a JsonException.
/// </summary>
public class VideoDevicesConfigurationDataConverter : TypeConverter
{
    public override bool CanConvertFrom( ITypeDescriptorContext? context, Type sourceType )
    {
        return sourceType == typeof( string ) || base.CanConvertFrom( context, sourceType );
    }

    public override bool CanConvertTo( ITypeDescriptorContext? context, Type? destinationType )
    {
        return destinationType == typeof( string ) || base.CanConvertTo( context, destinationType );
    }

    public override object? ConvertFrom( ITypeDescriptorContext? context, CultureInfo? culture, object value )
    {
        // The text "null" yields null rather than an exception, so callers must check the result.
        return value is string json
            ? JsonSerializer.Deserialize<VideoDevicesConfigurationData>( json )
            : base.ConvertFrom( context, culture, value );
    }

    public override object? ConvertTo( ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destinationType )
    {
        // A value that is not VideoDevicesConfigurationData, null included, goes to the base
        // conversion even when the target is string.
        return destinationType == typeof( string ) && value is VideoDevicesConfigurationData data
            ? JsonSerializer.Serialize( data )
            : base.ConvertTo( context, culture, value, destinationType );
    }
}
