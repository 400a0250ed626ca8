using System;

namespace GalriRa.Mp4.v5.Boxes.Writers;

/// <summary>
/// Service interface of <see cref="BoxOutingPropertyDateTimeOffsetWriter"/>.
/// </summary>
public interface IBoxOutingPropertyDateTimeOffsetWriter : IBoxOutingPropertyWriter<DateTime>
{}
