using System;

namespace GalriRa.Mp4.v5.Boxes.Writers;

/// <summary>
/// Service interface of <see cref="BoxOutingPropertySiValueWriter"/>.
/// </summary>
public interface IBoxOutingPropertySiValueWriter : IBoxOutingPropertyWriter<ISiValue>
{}
