using System;

namespace GalriRa.Mp4.v5.Boxes.Readers;

/// <summary>
/// Service interface of <see cref="BoxOutingPropertyEpochTicksReader"/>.
/// </summary>
public interface IBoxOutingPropertyEpochTicksReader : IBoxOutingPropertyReader<DateTime>
{}
