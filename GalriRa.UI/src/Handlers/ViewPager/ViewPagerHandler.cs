/*
 * Connects the cross-platform ViewPager control to a native ViewPager, which receives the control
 * itself when it is created. The property mapper extends the standard view mapper, so a
 * CurrentIndex change calls UpdateCurrentIndex on the native view.
 */
using GalriRa.UI.Controls;
using Microsoft.Maui.Handlers;
using System.Diagnostics.CodeAnalysis;

namespace GalriRa.UI.Handlers.ViewPager;

[ExcludeFromCodeCoverage]
public class ViewPagerHandler : Microsoft.Maui.Handlers.ViewHandler<GalriRa.UI.Controls.ViewPager, GalriRa.UI.ViewPager>
{    
    /// <summary>
    /// PropertyMapper contains a collection of adapters that allows controls to respond to changes
    /// to properties of the corresponding virtual view.
    /// </summary>
    private static readonly Microsoft.Maui.IPropertyMapper<GalriRa.UI.Controls.ViewPager, ViewPagerHandler> s_propertyMapper = new Microsoft.Maui.PropertyMapper<GalriRa.UI.Controls.ViewPager, ViewPagerHandler>(ViewHandler.ViewMapper)
    {
        [nameof(GalriRa.UI.Controls.ViewPager.CurrentIndex)] = OnCurrentIndexUpdated,
    };

    /// <summary>
    /// Only the property mapper is supplied; the command mapper is passed as null.
    /// </summary>
    public ViewPagerHandler(): base(s_propertyMapper, null)
    {

    }

    protected override GalriRa.UI.ViewPager CreatePlatformView()
    {
        return new GalriRa.UI.ViewPager(VirtualView);
    }

    private static void OnCurrentIndexUpdated(ViewPagerHandler handler, GalriRa.UI.Controls.ViewPager control)
    {
        // Does nothing when no native view is present.
        handler.PlatformView?.UpdateCurrentIndex();
    }

    public virtual void OnPagedViewCreated(Microsoft.Maui.Controls.View pagedView)
    {
        
    }
}
