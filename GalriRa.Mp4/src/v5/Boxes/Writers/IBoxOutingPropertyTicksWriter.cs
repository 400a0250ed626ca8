using System;

namespace GalriRa.Mp4.v5.Boxes.Writers;

/// <summary>
/// Service interface of <see cref="BoxOutingPropertyTicksWriter"/>.
/// </summary>
public interface IBoxOutingPropertyTicksWriter : IBoxOutingPropertyWriter<TimeSpan>
{}
