using System;

namespace GalriRa.Mp4.v5.Boxes.Writers;

/// <summary>
/// Service interface of <see cref="BoxOutingPropertyGuidWriter"/>.
/// </summary>
public interface IBoxOutingPropertyGuidWriter : IBoxOutingPropertyWriter<Guid>
{}
