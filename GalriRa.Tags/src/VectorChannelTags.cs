using System.CodeDom.Compiler;
using GalriRa.Tags.Schema;

namespace GalriRa.Tags
{
	/// <summary>
	/// Tags providing unique identification  for vector channels.
	/// </summary>
	[GeneratedCode("GalriRa Code Generator", "2.0.1")]
	public static class VectorChannelTags
	{
		#region DataType.gps
		
  

				/// <summary>
				/// ChannelTag representing vector.gps.position
				/// </summary>
				public static readonly ChannelTag GpsPosition = new ChannelTag("com.qualefen.channel.vector.gps.position");
		#endregion
	}
}
