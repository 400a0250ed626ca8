using System;

namespace GalriRa.Mp4.v5.Boxes.Readers;

/// <summary>
/// Service interface of <see cref="BoxOutingPropertySiValueReader"/>.
/// </summary>
public interface IBoxOutingPropertySiValueReader : IBoxOutingPropertyReader<ISiValue>
{}
