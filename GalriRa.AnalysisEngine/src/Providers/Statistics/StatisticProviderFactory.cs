/*
 * Builds a statistic provider from a descriptor and handles only single-channel descriptors. It
 * finds the input value type of the first channel at run time and passes it to the single-channel
 * provider factory delegate, together with the unit tag the descriptor derives from the channel's
 * unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalriRa.AnalysisEngine.Providers.Channels;
using GalriRa.Tags.Schema;
using Qualefen.Extensions;

namespace GalriRa.AnalysisEngine.Providers.Statistics
{
    public class StatisticProviderFactory : IStatisticProviderFactory
    {
        private readonly SingleChannelStatisticProviderFactory m_singleChannelStatisticProviderFactory;

        [Obsolete( "This class should be instantiated via AutoFac." )]
        public StatisticProviderFactory( SingleChannelStatisticProviderFactory singleChannelStatisticProviderFactory )
        {
            m_singleChannelStatisticProviderFactory = singleChannelStatisticProviderFactory ?? throw new ArgumentNullException( nameof( singleChannelStatisticProviderFactory ) );
        }

        public IStatisticProvider Create( IStatisticDescriptor descriptor, IEnumerable<IChannelDataProvider> channels, Func<IEnumerable<IStatisticProvider>> siblings )
        {
            descriptor.ThrowIfNull( nameof( descriptor ) );

            IStatisticProvider statisticProvider;

            switch ( descriptor )
            {
                case ISingleChannelStatisticDescriptor single:
                {
                    // Only the first channel is used, and an empty sequence throws from First.
                    var channel = channels.First();

                    // Looking up the open generic interface by its name finds the closed form,
                    // e.g. IChannelDataProvider<double> gives the type argument double; a null
                    // channel, or one not implementing the interface, yields a null provider.
                    var type = channel?.GetType().GetInterface( typeof( IChannelDataProvider<> ).FullName );
                    if ( type != null )
                    {
                        var inputType = type.GenericTypeArguments[0];
                        var unitTag = single.GetUnitTag( channel.UnitTag );

                        statisticProvider = m_singleChannelStatisticProviderFactory( inputType, single.CalculatorFactory, channel, unitTag, siblings );
                    }
                    else
                    {
                        statisticProvider = null;
                    }

                    break;
                }
                // Any other descriptor type throws NotImplementedException.
                default:
                    throw new NotImplementedException( $"Support for {descriptor.GetType().Name} is not yet implemented." );
            }

            return statisticProvider;
        }
    }
}
