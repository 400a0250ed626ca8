using System;

namespace GalriRa.Mp4.v5.Boxes.Writers;

/// <summary>
/// Service interface of <see cref="BoxOutingPropertyStringWriter"/>.
/// </summary>
public interface IBoxOutingPropertyStringWriter : IBoxOutingPropertyWriter<string>
{}
