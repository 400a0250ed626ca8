using System.CodeDom.Compiler;
using GalriRa.Tags.Schema;

namespace GalriRa.Tags
{
	/// <summary>
	/// Tags providing unique identification  for the type of powertrain of a vehicle.
	/// </summary>
	[GeneratedCode("GalriRa Code Generator", "2.0.1")]
	public static class VehiclePowertrainTypeTags
	{
		#region DataType.VehiclePowertrainType
		
  

				/// <summary>
				/// VehiclePowertrainTypeTag representing vehicle.powertrain.type.ice
				/// </summary>
				public static readonly VehiclePowertrainTypeTag ICE = new VehiclePowertrainTypeTag("com.qualefen.vehicle.powertrain.type.ice");
		

				/// <summary>
				/// VehiclePowertrainTypeTag representing vehicle.powertrain.type.electric
				/// </summary>
				public static readonly VehiclePowertrainTypeTag Electric = new VehiclePowertrainTypeTag("com.qualefen.vehicle.powertrain.type.electric");
		

				/// <summary>
				/// VehiclePowertrainTypeTag representing vehicle.powertrain.type.hybrid
				/// </summary>
				public static readonly VehiclePowertrainTypeTag Hybrid = new VehiclePowertrainTypeTag("com.qualefen.vehicle.powertrain.type.hybrid");
		#endregion
	}
}
