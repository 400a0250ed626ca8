using System;

namespace GalriRa.Mp4.v5.Boxes.Writers;

/// <summary>
/// Service interface of <see cref="BoxOutingPropertyEpochTickWriter"/>.
/// </summary>
public interface IBoxOutingPropertyEpochTickWriter : IBoxOutingPropertyWriter<ulong>
{}
