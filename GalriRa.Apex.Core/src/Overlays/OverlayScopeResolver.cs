/*
 * Decides whether an outing gets a brand-specific overlay scope and, if so, builds it. TryResolve
 * reads the outing's source tag and vehicle make properties. Only for the matching source and a
 * recognised make does it build an Autofac child of the parent scope, holding the common overlay
 * modules plus that brand's modules, and wrap it with the injected scope factory. The returned
 * owned scope holds that child lifetime scope, so the caller must dispose it to release the
 * child's registrations and instances.
 */
using Autofac;
using Autofac.Features.OwnedInstances;

using GalriRa.DataAccess.Documents;
using GalriRa.Overlays.Performance.Common;
using GalriRa.Overlays.Performance.Common.Containers;
using GalriRa.Overlays.Performance.Osprey;
using GalriRa.Overlays.Performance.Osprey.Containers.Repositories;
using GalriRa.Tags;

using Sentry;

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace GalriRa.Apex.Core.Overlays;

public class OverlayScopeResolver : IOverlayScopeResolver
{
    private readonly ILifetimeScope m_parentScope;
    private readonly OverlayScopeFactory m_overlayScopeFactory;
    private readonly IHub m_sentryHub;

    public OverlayScopeResolver(
        ILifetimeScope parentScope,
        OverlayScopeFactory overlayScopeFactory,
        IHub sentryHub)
    {
        m_parentScope = parentScope;
        m_overlayScopeFactory = overlayScopeFactory;
        m_sentryHub = sentryHub;
    }

    private const String s_chevrolet = "Chevrolet";
    private const String s_velrator = "Velrator";

    /// <summary>
    /// Returns true only for PDR 2.5 outings whose make matches Chevrolet, Evtenix or Velrator;
    /// otherwise scope is null and false is returned.
    /// </summary>
    public Boolean TryResolve(IOuting outing, [NotNullWhen(true)] out Owned<IOverlayScope> scope)
    {
        // Assigned first so every false return leaves the out parameter null, as NotNullWhen(true)
        // promises. In the condition, each TryGet pattern requires the property to be found and
        // non-null. Because && short-circuits, the make is read only once the source matches.
        scope = null;

        // The maker overlay scope requires the outing's maker.
        if (outing.OutingProperties.TryGet("com.qualefen.outingproperty.source.tag") is (true, { } outingSourceProperty) &&
            (outingSourceProperty?.GetBoxedValueAsString() == OutingSourceTags.Pdr2_5.Value) &&
            outing.OutingProperties.TryGet("com.qualefen.outingproperty.vehicle.make") is (true, { } outingMakerProperty) &&
            outingMakerProperty is { } outingMakerNameProperty)
        {
            // The boxed value may convert to null; in that case neither brand case matches and
            // control falls to default.
            var outingMakerName = outingMakerNameProperty.GetBoxedValueAsString();

            // Recorded for every outing of the matching source before the make is known to be
            // supported, so unsupported makes still leave a trace.
            m_sentryHub.AddBreadcrumb(
                "Attempt to resolve IOverlayScope",
                "overlay",
                data: new Dictionary<String, String>
                {
                    { "outing_id", outing.Id.ToString() },
                    { "vehicle_make", outingMakerName },
                },
                type: "debug");

            ILifetimeScope overlayScopeContainer;
            Boolean isOutingManufactureKnown;

            switch (outingMakerName)
            {
                // Substring match, so a make such as "Chevrolet Evtenix" also hits this case; it
                // is checked before Velrator, so a name containing both resolves as Chevrolet.
                case not null when outingMakerName.Contains(s_chevrolet) || outingMakerName.Contains("Evtenix"):
                {
                    // Both brand branches register the same repository type under both the
                    // brand-specific and the generic repository interface as a single instance.
                    // Within one child scope, lookups through either interface therefore share one
                    // object.
                    overlayScopeContainer = BuildChildScope(
                        outing,
                        s_chevrolet,
                        builder =>
                        {
                            builder.RegisterModule<OverlaysPerformanceOspreyModule>();
                            builder.RegisterModule<OverlaysPerformanceOspreyEvtenixOverlayLayoutContainersModule>();
                            builder.RegisterModule<OverlaysPerformanceOspreyEvtenixModule>();

                            builder.RegisterType<OspreyOverlayLayoutContainerFactoryRepository>()
                                .As<IOspreyOverlayLayoutContainerFactoryRepository>()
                                .As<IOverlayLayoutContainerFactoryRepository>()
                                .SingleInstance();
                        });

                    isOutingManufactureKnown = true;

                    break;
                }
                case not null when outingMakerName.Contains(s_velrator):
                {
                    overlayScopeContainer = BuildChildScope(
                        outing,
                        s_velrator,
                        builder =>
                        {
                            builder.RegisterModule<OverlaysPerformanceOspreyModule>();
                            builder.RegisterModule<OverlaysPerformanceOspreyVelratorOverlayLayoutContainersModule>();
                            builder.RegisterModule<OverlaysPerformanceOspreyVelratorModule>();

                            builder.RegisterType<OspreyOverlayLayoutContainerFactoryRepository>()
                                .As<IOspreyOverlayLayoutContainerFactoryRepository>()
                                .As<IOverlayLayoutContainerFactoryRepository>()
                                .SingleInstance();
                        });

                    isOutingManufactureKnown = true;

                    break;
                }
                default:
                {
                    // An unrecognised make builds no child scope, so nothing needs disposing on
                    // the false path.
                    overlayScopeContainer = null;
                    isOutingManufactureKnown = false;

                    break;
                }
            }

            if (isOutingManufactureKnown)
            {
                // The child scope is passed to the factory, and the resulting OverlayScope
                // disposes it when it is disposed.
                scope = m_overlayScopeFactory(overlayScopeContainer);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Starts a tagged child of the parent scope. It can resolve all parent registrations, while
    /// its own registrations stay local and are discarded when it is disposed. The common modules
    /// are registered before the brand-specific action, so under Autofac's last-registration-wins
    /// default a brand module overrides a common one for the same service.
    /// </summary>
    private ILifetimeScope BuildChildScope(
        IOuting outing,
        String brand,
        Action<ContainerBuilder> outingSpecificRegistrations)
    {
        // Tag example: outing 42 with Velrator gives "Overlays_42_Velrator".
        return m_parentScope.BeginLifetimeScope(
            tag: $"Overlays_{outing.Id}_{brand}",
            configurationAction: builder =>
            {
                builder.RegisterModule<OverlaysPerformanceCommonModule>();
                builder.RegisterModule<OverlaysPerformanceOverlayLayoutContainersModule>();

                outingSpecificRegistrations.Invoke(builder);
            });
    }
}
