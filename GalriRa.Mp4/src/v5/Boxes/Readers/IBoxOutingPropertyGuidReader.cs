using System;

namespace GalriRa.Mp4.v5.Boxes.Readers;

/// <summary>
/// Service interface of <see cref="BoxOutingPropertyGuidReader"/>.
/// </summary>
public interface IBoxOutingPropertyGuidReader : IBoxOutingPropertyReader<Guid>
{}
