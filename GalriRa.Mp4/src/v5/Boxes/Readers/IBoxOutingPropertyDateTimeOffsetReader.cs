using System;

namespace GalriRa.Mp4.v5.Boxes.Readers;

/// <summary>
/// Service interface of <see cref="BoxOutingPropertyDateTimeOffsetReader"/>.
/// </summary>
public interface IBoxOutingPropertyDateTimeOffsetReader : IBoxOutingPropertyReader<DateTimeOffset>
{}
