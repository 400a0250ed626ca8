/*
 * Parameterless factory delegate whose calls return an IVectorMeasurement.
 */
namespace Qualefen.Data {
	public delegate IVectorMeasurement VectorMeasurementFactory();
}
