using System;

namespace GalriRa.Mp4.v5.Boxes.Readers;

/// <summary>
/// Service interface of <see cref="BoxOutingPropertyVersionReader"/>.
/// </summary>
public interface IBoxOutingPropertyVersionReader : IBoxOutingPropertyReader<Version>
{}
