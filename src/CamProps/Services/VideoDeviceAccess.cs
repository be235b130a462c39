/*
 * Binds a camera's DirectShow filter from its device moniker on every call, queries it for the
 * camera-control, video-proc-amp or property-page interface, and releases it in a finally block so
 * the COM object does not outlive the call. Reading walks every value of both property enums and
 * keeps only the properties whose range and current value both answer S_OK. Writing replays the
 * stored key, value and flags entries onto the same interfaces. Editing opens the OLE property
 * frame on the filter, owned by the handle that the application window provider returns.
 */
using System;
using System.Runtime.InteropServices;
using Cyteno.CamProps.Configuration;
using Cyteno.CamProps.Devices;
using DirectShowLib;

namespace Cyteno.CamProps.Services;

/// <summary>
/// Reads and writes the camera-control and video-proc-amp properties of a DirectShow camera
/// through the filter bound from the device's moniker.
/// </summary>
public class VideoDeviceAccess : IVideoDeviceAccess
{
    /// <summary>
    /// HRESULT success code; every COM result here is compared with it, so any other value,
    /// including other success codes, counts as failure.
    /// </summary>
    private const int S_OK = 0;

    public bool IsSupportedDevice( VideoDeviceInfo videoDeviceInfo )
    {
        // A device without a moniker gives a null filter, which matches neither interface, so the
        // answer is false; Release does nothing with null.
        var filter = GetFilter( videoDeviceInfo );
        try
        {
            return filter is IAMCameraControl || filter is IAMVideoProcAmp;
        }
        finally
        {
            Release( filter );
        }
    }

    /// <summary>
    /// Reads every property whose range the camera reports.
    /// </summary>
    public VideoDeviceConfigurationData? GetProperties( VideoDeviceInfo videoDeviceInfo )
    {
        var filter = GetFilter( videoDeviceInfo );
        if ( filter == null )
            return null;

        try
        {
            var result = new VideoDeviceConfigurationData();
            if ( filter is IAMCameraControl cameraControl )
            {
                foreach ( var property in Enum.GetValues<CameraControlProperty>() )
                {
                    // GetRange is used only as a support check and its outputs are discarded. A
                    // property whose range or value call fails is left out of the dictionary
                    // rather than stored with a default, so SetProperties later writes only
                    // properties that were read.
                    if ( cameraControl.GetRange( property, out _, out _, out _, out _, out _ ) == S_OK &&
                         cameraControl.Get( property, out var value, out var flags ) == S_OK )
                    {
                        // Flags are kept as a plain int and cast back to CameraControlFlags in
                        // SetProperties.
                        result.CameraControlProperties[property] = new VideoDevicePropertyData { Value = value, Flags = (int) flags };
                    }
                }
            }

            if ( filter is IAMVideoProcAmp videoProcAmp )
            {
                foreach ( var property in Enum.GetValues<VideoProcAmpProperty>() )
                {
                    if ( videoProcAmp.GetRange( property, out _, out _, out _, out _, out _ ) == S_OK &&
                         videoProcAmp.Get( property, out var value, out var flags ) == S_OK )
                    {
                        result.VideoProcAmpProperties[property] = new VideoDevicePropertyData { Value = value, Flags = (int) flags };
                    }
                }
            }

            return result;
        }
        finally
        {
            Release( filter );
        }
    }

    /// <summary>
    /// Writes the stored properties. Null data writes nothing.
    /// </summary>
    public void SetProperties( VideoDeviceInfo videoDeviceInfo, VideoDeviceConfigurationData? configurationData )
    {
        // Returning before GetFilter means null data never binds the device.
        if ( configurationData == null )
            return;

        // A null filter matches neither interface below, so nothing is written. The HRESULT of
        // each Set is discarded: a value the camera rejects is skipped silently and the remaining
        // entries are still written.
        var filter = GetFilter( videoDeviceInfo );
        try
        {
            if ( filter is IAMCameraControl cameraControl )
            {
                foreach ( var property in configurationData.CameraControlProperties )
                {
                    cameraControl.Set( property.Key, property.Value.Value, (CameraControlFlags) property.Value.Flags );
                }
            }

            if ( filter is IAMVideoProcAmp videoProcAmp )
            {
                foreach ( var property in configurationData.VideoProcAmpProperties )
                {
                    videoProcAmp.Set( property.Key, property.Value.Value, (VideoProcAmpFlags) property.Value.Flags );
                }
            }
        }
        finally
        {
            Release( filter );
        }
    }

    /// <summary>
    /// Shows the property pages of the camera's filter, owned by the application window.
    /// </summary>
    public void EditProperties( VideoDeviceInfo videoDeviceInfo, IApplicationWindowProvider applicationWindowProvider )
    {
        var filter = GetFilter( videoDeviceInfo );
        try
        {
            // GetPages fills a COM-allocated array of property-page class IDs; when the filter has
            // no such interface or the call fails, no frame is shown.
            if ( filter is not ISpecifyPropertyPages specifyPropertyPages || specifyPropertyPages.GetPages( out var pages ) != S_OK )
                return;

            try
            {
                // The P/Invoke takes the objects argument by reference, so the filter goes through
                // a local object variable as the single entry, matching objectCount 1.
                object filterObject = filter;
                // OleCreatePropertyFrame shows a modal frame and returns when it is closed; its
                // HRESULT is ignored.
                OleCreatePropertyFrame( applicationWindowProvider.GetHandle(), 0, 0, videoDeviceInfo.Name, 1, ref filterObject, pages.cElems, pages.pElems, 0, 0, IntPtr.Zero );
            }
            finally
            {
                // The caller owns the array that GetPages allocated, so it is freed with the COM
                // task allocator once the frame has closed, and also when the call throws.
                Marshal.FreeCoTaskMem( pages.pElems );
            }
        }
        finally
        {
            Release( filter );
        }
    }

    private static IBaseFilter? GetFilter( VideoDeviceInfo videoDeviceInfo )
    {
        // A device whose Device or moniker is null, such as a camera no longer present, gives null
        // instead of a filter.
        var moniker = videoDeviceInfo.Device?.Mon;
        if ( moniker == null )
            return null;

        // The interface ID asks the moniker for an IBaseFilter, and the result is still checked
        // with as, so an object of another type gives null.
        var filterId = typeof( IBaseFilter ).GUID;
        moniker.BindToObject( null, null, ref filterId, out var filter );
        return filter as IBaseFilter;
    }

    private static void Release( object? comObject )
    {
        // Only runtime-callable wrappers are released; a plain managed object is left to the
        // garbage collector.
        if ( comObject != null && Marshal.IsComObject( comObject ) )
        {
            Marshal.ReleaseComObject( comObject );
        }
    }

    /// <summary>
    /// With ExactSpelling and the Unicode charset, the export OleCreatePropertyFrame is bound by
    /// that exact name, with no A or W suffix added.
    /// </summary>
    [DllImport( "oleaut32.dll", CharSet = CharSet.Unicode, ExactSpelling = true )]
    private static extern int OleCreatePropertyFrame( IntPtr hwndOwner, int x, int y, string caption, int objectCount,
        [MarshalAs( UnmanagedType.Interface )] ref object objects, int pageCount, IntPtr pageClassIds, int localeId, int reserved, IntPtr reservedPointer );
}
