using System;

namespace GalriRa.Mp4.v5.Boxes.Readers;

/// <summary>
/// Service interface of <see cref="BoxOutingPropertyTicksReader"/>.
/// </summary>
public interface IBoxOutingPropertyTicksReader : IBoxOutingPropertyReader<TimeSpan>
{}
