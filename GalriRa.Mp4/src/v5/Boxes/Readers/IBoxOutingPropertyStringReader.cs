using System;

namespace GalriRa.Mp4.v5.Boxes.Readers;

/// <summary>
/// Service interface of <see cref="BoxOutingPropertyStringReader"/>.
/// </summary>
public interface IBoxOutingPropertyStringReader : IBoxOutingPropertyReader<string>
{}
