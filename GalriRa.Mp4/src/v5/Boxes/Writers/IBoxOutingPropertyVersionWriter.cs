using System;

namespace GalriRa.Mp4.v5.Boxes.Writers;

/// <summary>
/// Service interface of <see cref="BoxOutingPropertyVersionWriter"/>.
/// </summary>
public interface IBoxOutingPropertyVersionWriter : IBoxOutingPropertyWriter<Version>
{}
