/*
 * Base for shapes whose geometry depends on a parent element's size: Initialize attaches the
 * parent, then CreateGeometry builds Data from it.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui.Controls.Shapes;

namespace GalriRa.UI.Shapes;

[ExcludeFromCodeCoverage]
public abstract class ComplexGeometry : BindableObject
{
    public Geometry Data { get; protected set; } = null!;

    protected VisualElement? Parent { get; private set; }

    /// <summary>
    /// Yields -1 until Initialize supplies a parent, which subclasses can check to skip building
    /// geometry.
    /// </summary>
    protected double Width => Parent?.Width ?? -1;

    protected double Height => Parent?.Height ?? -1;

    public virtual void Initialize(VisualElement parent)
    {
        Parent = parent;
    }

    public abstract void CreateGeometry();
}
