using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using GalriRa.UI.Shapes;
using Microsoft.Maui.Controls.Shapes;
using Path = Microsoft.Maui.Controls.Shapes.Path;

namespace GalriRa.UI.Controls;

// This code has two main sections:
// 1) the custom extensions to MAUI controls to create themable framed views
// 2) the framed view control, which combines customized backgrounds and rectangulae to
//    allow definition of a complex clip and borders.

#region MAUI Control extensions
#region source at: https://github.com/dotnet/maui/blob/main/src/Core/src/Primitives/ButtonElement.cs
/// <summary>
/// This class provides some base capabilities for interacting with button-derived behaviors and controls.
/// </summary>
[ExcludeFromCodeCoverage]
[ContentProperty(nameof(FrameContent))]
public partial class FeatureFrame : ContentView, IButtonElement, ICommandElement, IChangableVisualStateElement
{
    /// <summary>
    /// The content grid holds the content view and the stroke grid in the same cell, overlapping.
    /// </summary>
    private Microsoft.Maui.Controls.Grid m_contentGrid;
    private Microsoft.Maui.Controls.ContentView m_content;
    /// <summary>
    /// Outlines are drawn here, separate from the content, so clearing and redrawing them never
    /// touches the content.
    /// </summary>
    private Microsoft.Maui.Controls.Grid m_strokeGrid;
    /// <summary>
    /// Some initialization.
    /// </summary>
    /// <remarks>
    /// We configure binding for the content view and the stroke grid so that
    /// their width and height requests match what is configured on the frame,
    /// to allow us to add single pixel views to the grid without effecting unmodified
    /// element sizes. This will also show up if you create frames and stroke
    /// grids with physical size constraints.
    /// </remarks>
    public FeatureFrame()
    {
        // The inner view tree is built here, before any property callback can reach m_content or
        // m_strokeGrid.
        InitializeComponent();
    }

    /// <summary>
    /// The stroke grid is added after the content so it draws above it, and it is input transparent
    /// so taps still reach the content and this frame.
    /// </summary>
    private void InitializeComponent()
    {
        m_strokeGrid = new() { InputTransparent = true, Background = Brush.Default, BackgroundColor = null };
        
        m_strokeGrid.SetBinding(WidthRequestProperty, new Binding(WidthRequestProperty.PropertyName, source: this));
        m_strokeGrid.SetBinding(HeightRequestProperty, new Binding(HeightRequestProperty.PropertyName, source: this));

        m_content = new() { Background = Brush.Default, BackgroundColor = null };
        m_content.SetBinding(WidthRequestProperty, new Binding(WidthRequestProperty.PropertyName, source: this));
        m_content.SetBinding(HeightRequestProperty, new Binding(HeightRequestProperty.PropertyName, source: this));
        m_content.SetBinding(ContentView.ContentProperty, new Binding(FrameContentProperty.PropertyName, source: this));
        m_content.SetBinding(ContentView.MarginProperty, new Binding(StrokeThicknessProperty.PropertyName, source: this));
        
        m_contentGrid = new();
        m_contentGrid.Children.Add(m_content);
        m_contentGrid.Children.Add(m_strokeGrid);
        
        Content = m_contentGrid;
    }
    
    /// <summary>
    /// This hides ContentView.Padding and sends the value to the inner content view, so padding
    /// sits inside the stroke margin instead of around the whole grid.
    /// </summary>
    public static readonly new BindableProperty PaddingProperty =
        BindableProperty.Create("Padding", typeof(Thickness), typeof(FeatureFrame), default(Thickness), propertyChanged: (bindable, _, newValue) => ((FeatureFrame)bindable).m_content.Padding = (Thickness)newValue);
    public static readonly BindableProperty FrameContentProperty = BindableProperty.Create(nameof(FrameContent), typeof(View), typeof(FeatureFrame));

    /// <summary>
    /// Underlying content inside the frame.
    /// </summary>
    public View FrameContent
    {
        get { return (View)GetValue(FrameContentProperty); }
        set { SetValue(FrameContentProperty, value); }
    }

    /// <summary>
    /// Support frame's stroke property
    /// </summary>
    public static readonly BindableProperty StrokeProperty = BindableProperty.Create("Stroke", typeof(Brush), typeof(FeatureFrame), Brush.Default);
    /// <summary>
    /// Support frame's stroke property
    /// </summary>
    public Brush Stroke
    {
        get { return (Brush)GetValue(StrokeProperty); }
        set { SetValue(StrokeProperty, value); }
    }

    /// <summary>
    /// Support frame's stroke thickness property
    /// </summary>
    /// <remarks>
    /// In addition, the ContentView binds its margin property to the stroke thickness; so
    /// that the content by default is indented on all sides by the stroke thickness, which
    /// duplicates the behavior you get by default out of the box with a Frame control.
    /// </remarks>
    public static readonly BindableProperty StrokeThicknessProperty = BindableProperty.Create(nameof(StrokeThickness), typeof(double), typeof(FeatureFrame), 0d);
    /// <summary>
    /// Support frame's stroke thickness property
    /// </summary>
    public double StrokeThickness
    {
        get { return (double)GetValue(StrokeThicknessProperty); }
        set { SetValue(StrokeThicknessProperty, value); }
    }

    /// <summary>
    /// Set of stroke path geometries
    /// </summary>
    public static readonly BindableProperty StrokePathGeometriesProperty = BindableProperty.Create(
        nameof(StrokePathGeometries),
        typeof(StrokePathGeometryGroup),
        typeof(FeatureFrame),
        propertyChanged:
        (bindable, oldValue, newValue) =>
        {
            if (oldValue is StrokePathGeometryGroup previousPathGeometries)
            {
                // Detaching the old group stops it from keeping this frame as parent once it is
                // replaced.
                previousPathGeometries.Parent = null; // release link to previous stroke group
            }

            ((StrokePathGeometryGroup)newValue).Parent = (FeatureFrame)bindable;
            ((FeatureFrame)bindable).OnStrokePathGeometriesChanged(((StrokePathGeometryGroup)newValue).PathGeometries);
        },
        coerceValue: static (bindable, value) => value ?? DefaultStrokePathGeometryGroup((FeatureFrame)bindable),
        defaultValueCreator: bindable => DefaultStrokePathGeometryGroup((FeatureFrame)bindable));

    /// <summary>
    /// Set of stroke path geometries
    /// </summary>
    public StrokePathGeometryGroup StrokePathGeometries
    {
        get { return (StrokePathGeometryGroup)GetValue(StrokePathGeometriesProperty); }
        set { SetValue(StrokePathGeometriesProperty, value); }
    }

    /// <summary>
    /// Complex geometry for clipping 
    /// </summary>
    public static readonly BindableProperty ComplexClipProperty = BindableProperty.Create(
        nameof(ComplexClip),
        typeof(ComplexGeometry),
        typeof(FeatureFrame),
        propertyChanged: (bindable, _, _) => ((FeatureFrame)bindable).ConfigureComplexClip());

    /// <summary>
    /// Complex geometry for clipping 
    /// </summary>
    public ComplexGeometry ComplexClip
    {
        get { return (ComplexGeometry)GetValue(ComplexClipProperty); }
        set { SetValue(ComplexClipProperty, value); }
    }

    #region IButton Interface
    /// <summary>
    /// Send notification that button should "click"
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void SendClicked() => ButtonElement.ElementClicked(this, this);

    /// <summary>
    /// Send notification that the button is pressed
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void SendPressed() => ButtonElement.ElementPressed(this, this, this);

    /// <summary>
    /// Send notification the the button was released
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void SendReleased() => ButtonElement.ElementReleased(this, this, this);

    /// <summary>
    /// The actual command to be executed
    /// </summary>
    public static readonly BindableProperty CommandProperty = ButtonElement.CommandProperty;
    /// <summary>
    /// The actual command to be executed
    /// </summary>
    public Qualefen.Input.ICommand Command
    {
        get { return (Qualefen.Input.ICommand)GetValue(CommandProperty); }
        set { SetValue(CommandProperty, value); }
    }

    /// <summary>
    /// Command parameter for the command (if any) 
    /// </summary>
    public static readonly BindableProperty CommandParameterProperty = ButtonElement.CommandParameterProperty;
    /// <summary>
    /// Command parameter for the command (if any) 
    /// </summary>
    public object CommandParameter
    {
        get { return GetValue(CommandParameterProperty); }
        set { SetValue(CommandParameterProperty, value); }
    }

    /// <summary>
    /// Only IButtonElement.SetIsPressed writes through this key; other code can read IsPressed but
    /// cannot set it.
    /// </summary>
    internal static readonly BindablePropertyKey IsPressedPropertyKey = BindableProperty.CreateReadOnly(nameof(IsPressed), typeof(bool), typeof(FeatureFrame), false);
    /// <summary>
    /// True if the system thinks the user is currently tapping/clicking/etc on us
    /// </summary>
    public static readonly BindableProperty IsPressedProperty = IsPressedPropertyKey.BindableProperty;
    /// <summary>
    /// True if system things user is currently tapping/clicking the button (or we are)
    /// </summary>
    public bool IsPressed => (bool)GetValue(IsPressedProperty);

    /// <summary>
    /// Raised when the frame is clicked
    /// </summary>
    public event EventHandler? Clicked;
    /// <summary>
    /// Raised when the frame is pressed
    /// </summary>
    public event EventHandler? Pressed;
    /// <summary>
    /// Raised when the frame is released
    /// </summary>
    public event EventHandler? Released;
    /// <summary>
    /// API-level guard for underlying view state changes with button presses
    /// </summary>
    public void ChangeVisualStateInternal() => ChangeVisualState();

    /// <summary>
    /// Let visual children know we are clicked or unclicked
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    void IButtonElement.SetIsPressed(bool isPressed) => SetValue(IsPressedPropertyKey, isPressed);

    /// <summary>
    /// Raise the clicked event
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    void IButtonElement.PropagateUpClicked() => Clicked?.Invoke(this, EventArgs.Empty);
    /// <summary>
    /// Raise the pressed event
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    void IButtonElement.PropagateUpPressed() => Pressed?.Invoke(this, EventArgs.Empty);
    /// <summary>
    /// Raise the released event
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    void IButtonElement.PropagateUpReleased() => Released?.Invoke(this, EventArgs.Empty);
    #endregion
    #region ICommandElement Interface
    /// <summary>
    /// When the command's CanExecute changes, IsEnabled is recomputed through IsEnabledCore.
    /// </summary>
    void ICommandElement.CanExecuteChanged(object? sender, EventArgs e) => RefreshIsEnabledProperty();
    // taken from https://github.com/dotnet/maui/blob/main/src/Core/src/Primitives/CommandElement.cs
    protected override bool IsEnabledCore => base.IsEnabledCore && CommandElement.GetCanExecute(this);
    #endregion
}
#endregion
#endregion

#region Framed View Control
/// <summary>
/// An arbitrary view with support for a complex geometry layout clip, stroke path(s) for outlining the entire frame,
/// and button-specific behaviors (eg: react to command updates to update state)
/// </summary>
public partial class FeatureFrame
{
    /// <summary>
    /// Build a default set of stroke geometries. This provides a path that follows the frame's
    /// stroke and stroke thickness. See <see cref="DefaultStrokePath"/>
    /// for how the default is ultimately drawn. For custom stroke drawing, anything with the trait
    /// that its a <see cref="ComplexPathGeometry"/> can be dropped in, and have initialization loops
    /// call the base functions as needed.
    /// </summary>
    protected virtual void AddDefaultStroke() 
    {
        DefaultStrokePath defaultPath = new();

        defaultPath.SetBinding(ComplexPathGeometry.StrokeThicknessProperty, new Binding(StrokeThicknessProperty.PropertyName, source: this));
        defaultPath.SetBinding(ComplexPathGeometry.StrokeProperty, new Binding(StrokeProperty.PropertyName, source: this));
        
        // The default path is added to the shared group list, and it stays there, so later calls
        // of DrawStroke see a count above zero and do not add a second default.
        StrokePathGeometries.PathGeometries.Add(defaultPath);
    }
    /// <summary>
    /// Helper function for actions needed when the default stroke path geometry group is used
    /// (or when the XAML producer futzes with the geometry elements in the group and invokes
    /// <see cref="OnStrokePathGeometriesChanged(IList{ComplexPathGeometry})"/>.
    /// </summary>
    /// <param name="parent">Object requesting default value</param>
    /// <returns>New stroke path geometry group</returns>
    static StrokePathGeometryGroup DefaultStrokePathGeometryGroup(Controls.FeatureFrame parent) => new() { Parent = parent };
    /// <summary>
    /// Helper function that invokes the complex clip member function, initialized and creates geometry,
    /// and then assigns the geometry to the <see cref="Clip"/> of the parent object (that would be this class).
    /// </summary>
    protected virtual void ConfigureComplexClip()
    {
        // A null clip removes any clip set earlier, so clearing ComplexClip restores the unclipped
        // view.
        if (ComplexClip is null) { Clip = null; return; };
        // The order matters: the geometry is initialised with this frame, then built, and only
        // then is its Data read into Clip.
        ComplexClip.Initialize(this);
        ComplexClip.CreateGeometry();
        Clip = ComplexClip.Data;
    }
    /// <summary>
    /// Configure and draw the frame with the stroke paths provided (which could be the default
    /// stroke path geometry group more or less).
    /// </summary>
    protected virtual void DrawStroke()
    {
        // The grid is cleared first because this runs on every size allocation; without it each
        // resize would stack another copy of every outline.
        m_strokeGrid.Children.Clear();

        // The default outline is added only when no custom paths exist, the thickness is positive
        // and a non-default brush is set, so a frame with none of these draws nothing and keeps an
        // empty stroke grid.
        if (StrokePathGeometries.PathGeometries.Count == 0 && StrokeThickness > 0 && Stroke != Brush.Default)
        {
            AddDefaultStroke();
        }
        
        if (StrokePathGeometries.PathGeometries.Count == 0) { return; }
        
        foreach (ComplexPathGeometry path in StrokePathGeometries.PathGeometries)
        {
            // Geometry is rebuilt here because it depends on the current size; Initialize must
            // already have run for this path, which OnStrokePathGeometriesChanged does.
            path.CreatePathGeometry();
            
            Path stroke = new();
            
            stroke.SetBinding(Path.DataProperty, new Binding(nameof(ComplexPathGeometry.Data), source: path));
            // Custom paths are drawn as filled shapes from their geometry; the default path is
            // instead drawn as a Border so the outline follows the frame's edge.
            if (path is not DefaultStrokePath)
            {
                stroke.SetBinding(Shape.FillProperty, new Binding(nameof(ComplexPathGeometry.Fill), source: path));
                m_strokeGrid.Children.Add(stroke);
            } else {
                // NOTE: default path no worky due to clip being applied at library level, move up to here and
                //       we basically have a stroke path clip that clips the interior of a shape, what you'd want
                //       in a frame (but not in a generic path)
                Border border = new() { Margin = new Thickness(-1) };
                // The border binds to the path's own Stroke and StrokeThickness, which are bound
                // to this frame in AddDefaultStroke, so frame changes reach the border through the
                // path.
                border.SetBinding(Border.StrokeProperty, new Binding(nameof(Stroke), source: path));
                border.SetBinding(Border.StrokeThicknessProperty, new Binding(nameof(StrokeThickness), source: path));
                m_strokeGrid.Children.Add(border);
            }
        }
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);
        // Clip and outlines are rebuilt after the base layout so both use the newly allocated
        // width and height.
        ConfigureComplexClip();
        DrawStroke();
    }

    /// <summary>
    /// Identify and capture stroke path geometries
    /// </summary>
    /// <remarks>
    /// Most operations happen in screen coordinates. Strokes are placed on the stroke grid as paths.
    /// For simplicities sake here we just add them all directly as children.
    /// </remarks>
    /// <param name="pathGeometries"></param>
    internal void OnStrokePathGeometriesChanged(IList<ComplexPathGeometry> pathGeometries)
    {
        // clear everything from stroke grid first
        m_strokeGrid.Children.Clear();
        
        // Needed to calculate geometries.
        foreach (ComplexPathGeometry pathGeometry in pathGeometries)
        {
            // Each path is tied to this frame before any geometry is built; DrawStroke calls
            // CreatePathGeometry and relies on this link.
            pathGeometry.Initialize(this);
        }
        
        // initial box, calculate geometry and attach to content area
        if (Width > 0 && Height > 0)
        {
            // Before the first layout Width and Height are not positive, so drawing waits for
            // OnSizeAllocated, which draws once a real size exists.
            DrawStroke();
        }
    }

    /// <summary>
    /// The Pressed state applies only when the frame is both enabled and pressed; every other case
    /// uses the base states, so a disabled frame never shows as pressed.
    /// </summary>
    protected override void ChangeVisualState()
    {
        if (IsEnabled && IsPressed)
        {
            VisualStateManager.GoToState(this, "Pressed");
        } else {
            base.ChangeVisualState();
        }
    }
}
#endregion
