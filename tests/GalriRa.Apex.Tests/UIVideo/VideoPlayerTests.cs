/*
 * Tests the video player pieces: the module's source factory and the string converter, the
 * controller that Status creates and drops, seeks that complete once the renderer reports it is
 * primed, renderer errors passed to both the event and the command, and the renderer work queue
 * that cancels earlier seeks. The static constructor registers an immediate dispatcher with MAUI's
 * DependencyService before the first test of the class runs.
 */
using Autofac;
using GalriRa.Apex.Tests.UIAbstraction;
using GalriRa.UI.Video;
using GalriRa.UI.Video.Controls;
using GalriRa.UI.Video.Extensions;
using Microsoft.Maui.Controls;
using Qualefen.Playback;
using Qualefen.Threading;

namespace GalriRa.Apex.Tests.UIVideo;

public class VideoPlayerTests
{
    static VideoPlayerTests() => DependencyService.RegisterSingleton<IDispatcher>(new ImmediateDispatcher());

    [Fact]
    public void SourcesAreMadeFromUrisAndMarkupStrings()
    {
        var builder = new ContainerBuilder();
        builder.RegisterModule<UIVideoPlayerModule>();
        using var container = builder.Build();
        var factory = container.Resolve<IVideoSourceFactory>();
        var converter = new VideoSourceConverter();

        // A file URI becomes a file source that holds the local path, while an https URI becomes a
        // URI source.
        var file = Assert.IsAssignableFrom<IFileVideoSource>(factory.Create(new Uri("file:///tmp/outing.mp4")));
        Assert.Equal("/tmp/outing.mp4", file.Source);
        Assert.IsAssignableFrom<IUriVideoSource>(factory.Create(new Uri("https://example.org/outing.mp4")));
        // The converter tells a URL from a bare name: a URL gives a UriVideoSource, a plain name
        // gives a ResourceVideoSource, and a blank string throws.
        Assert.IsType<UriVideoSource>(converter.ConvertFrom("https://example.org/outing.mp4"));
        Assert.IsType<ResourceVideoSource>(converter.ConvertFrom("outing.mp4"));
        Assert.Throws<InvalidOperationException>(() => converter.ConvertFrom(" "));
    }

    [Fact]
    public void StatusCreatesAndTearsDownTheController()
    {
        var player = new VideoPlayer("test");
        var states = new List<PlaybackState>();
        var plays = 0;
        player.StateChanged += (_, e) => states.Add(e.Value);
        player.PlayRequested += (_, _) => plays++;
        Assert.Null(player.Controller);

        // Setting Status to Playing creates the controller, with its state already Playing.
        player.Status = VideoStatus.Playing;
        var controller = player.Controller;
        Assert.Equal(PlaybackState.Playing, controller.State);
        controller.Play();
        player.Status = VideoStatus.Paused;
        Assert.Same(controller, player.Controller);
        Assert.Equal(PlaybackState.Paused, controller.State);

        // NotReady drops the controller, and the player reports a second Paused state as it does
        // so.
        player.Status = VideoStatus.NotReady;
        Assert.Null(player.Controller);
        controller.Play();
        // The two Play calls, one made before and one after the controller is dropped, raise
        // PlayRequested only once in all.
        Assert.Equal(1, plays);
        Assert.Equal(new[] { PlaybackState.Playing, PlaybackState.Paused, PlaybackState.Paused }, states);
    }

    [Fact]
    public async Task UserSeeksReachTheRendererAndCompleteWhenPrimed()
    {
        var player = new VideoPlayer("test");
        var seeks = new List<TimeSpan>();
        player.SeekRequested += (_, time) => seeks.Add(time);
        // The duration of 10 s and the position of 2 s are set the way the renderer reports them;
        // after seeking to 5 s, 5 s remain to the end.
        player.SetDurationFromRenderer(TimeSpan.FromSeconds(10));
        player.SetPositionFromRenderer(TimeSpan.FromSeconds(2));

        // The seek reaches SeekRequested, but its task completes only after the renderer reports
        // that it is primed.
        var seek = player.SeekAsync(TimeSpan.FromSeconds(5));
        Assert.False(seek.IsCompleted);
        player.SetIsPrimedFromRenderer(true);
        await seek;

        Assert.Equal(new[] { TimeSpan.FromSeconds(5) }, seeks);
        Assert.Equal(TimeSpan.FromSeconds(5), player.TimeToEnd);
    }

    [Fact]
    public void RendererErrorReachesListenersWithItsMessage()
    {
        var player = new VideoPlayer("test");
        object commandParameter = null;
        player.PlaybackErrorCommand = new TestCommand(p => commandParameter = p);
        string message = null;
        player.PlaybackError += (_, e) => message = e.Error.GetErrorMessage();

        // MediaUnsupported is turned into a readable message for the PlaybackError event, while
        // the raw text goes to PlaybackErrorCommand as its parameter.
        player.OnRendererError(PlaybackError.MediaUnsupported, "codec");

        Assert.Equal("The video format is not supported.", message);
        Assert.Equal("codec", commandParameter);
    }

    [Fact]
    public async Task PlayOrPauseWaitsForTheLatestSeek()
    {
        using var queue = new VideoPlayerRendererWorkQueue(() => new Qualefen.Threading.CancellationTokenSource());
        var firstSeek = new TaskCompletionSource();
        var secondSeek = new TaskCompletionSource();
        var log = new List<string>();
        System.Threading.CancellationToken firstToken = default;

        // The second seek cancels the first seek's token at once. Play and pause work waits for
        // the latest seek, and of the two queued play or pause requests only the last one runs.
        queue.EnqueueSeek(token => { firstToken = token; return firstSeek.Task; });
        queue.EnqueueSeek(_ => secondSeek.Task);
        queue.EnqueuePlayOrPause(() => log.Add("pause"));
        queue.EnqueuePlayOrPause(() => log.Add("play"));
        Assert.True(firstToken.IsCancellationRequested);
        Assert.Empty(log);

        secondSeek.SetResult();
        // Polls for up to about two seconds for the queued work to run after the second seek
        // completes.
        for (var i = 0; i < 200 && log.Count == 0; i++)
            await Task.Delay(10);
        Assert.Equal(new[] { "play" }, log);
    }

    /// <summary>
    /// A minimal command that always allows execution and passes its parameter to the given action.
    /// </summary>
    private sealed class TestCommand(Action<object> execute) : Qualefen.Input.ICommand
    {
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => execute(parameter);

        public void ChangeCanExecute() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }
}
