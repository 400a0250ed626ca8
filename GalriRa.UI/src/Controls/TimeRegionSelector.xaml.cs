/*
 * A panel that slides up and fades in, or slides down and fades out, holding two bindable sets of
 * weighted time regions (comparison and reference), each with a selected item and a change
 * command. ShowHideCommand drives a toggle: each call cancels any earlier toggle still waiting,
 * takes a semaphore, runs the show or hide method through the dispatcher and then flips
 * m_isHidden. Show and hide each abort the other's animation before starting their own. Each
 * returns a task that is completed from its animation's finished callback. Both start from the
 * panel's current Opacity and TranslationY, so reversing mid-way continues from where the other
 * stopped.
 */
using GalriRa.UI.Styles.Controls.TimeRegions;
using Qualefen.Input;
using Qualefen.Threading;
using Qualefen.TimeRegions;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;

namespace GalriRa.UI.Controls
{
    public partial class TimeRegionSelector : ContentView
    {
        #region Private Member Variables

        /// <summary>
        /// Serializes toggles, so only one runs between reading m_isHidden and flipping it.
        /// </summary>
        readonly ISemaphoreSlim m_semaphore;
        /// <summary>
        /// Lets a newer toggle cancel the semaphore wait of an earlier one that has not yet
        /// entered.
        /// </summary>
        readonly ICancellationSynchronizer m_showHideCancellationSynchronizer;
        readonly IDispatcher m_dispatcher;
        readonly ITaskRunner m_taskRunner;

        /// <summary>
        /// Starts true to match IsVisible being set false in the constructor. It is flipped only in
        /// ShowHide.
        /// </summary>
        internal bool m_isHidden = true;

        /// <summary>
        /// Used as animation handles: AnimationIsRunning checks them, and AbortAnimation stops one
        /// when the other starts.
        /// </summary>
        private const string s_showAnimationName = $"{nameof(TimeRegionSelector)}.Show.Animation";
        private const string s_hideAnimationName = $"{nameof(TimeRegionSelector)}.Hide.Animation";
        private const uint s_animationDurationInMilliseconds = 500;
        /// <summary>
        /// Fraction of the 500 ms timeline. The show fades in over 0 to 0.2 (0 to 100 ms) and the
        /// hide fades out over 0.2 to 1.0 (100 to 500 ms), while the slide spans the full timeline
        /// in both.
        /// </summary>
        private const double s_opacityFadePercentage = 0.2;

        #endregion

        #region Public Bindable Properties

        public static readonly BindableProperty ComparisonTimeRegionsProperty =
            BindableProperty.Create(
                nameof(ComparisonTimeRegions),
                typeof(IEnumerable<IWeightedTimeRegion>),
                typeof(TimeRegionSelector));

        public static readonly BindableProperty SelectedComparisonTimeRegionProperty =
            BindableProperty.Create(
                nameof(SelectedComparisonTimeRegion),
                typeof(IWeightedTimeRegion),
                typeof(TimeRegionSelector));

        public static readonly BindableProperty SelectedComparisonTimeRegionChangedCommandProperty =
            BindableProperty.Create(
                nameof(SelectedComparisonTimeRegionChangedCommand),
                typeof(ICommand<IWeightedTimeRegion>),
                typeof(TimeRegionSelector));

        public static readonly BindableProperty ReferenceTimeRegionsProperty =
            BindableProperty.Create(
                nameof(ReferenceTimeRegions),
                typeof(IEnumerable<IWeightedTimeRegion>),
                typeof(TimeRegionSelector));

        public static readonly BindableProperty SelectedReferenceTimeRegionProperty =
            BindableProperty.Create(
                nameof(SelectedReferenceTimeRegion),
                typeof(IWeightedTimeRegion),
                typeof(TimeRegionSelector));

        public static readonly BindableProperty SelectedReferenceTimeRegionChangedCommandProperty =
            BindableProperty.Create(
                nameof(SelectedReferenceTimeRegionChangedCommand),
                typeof(ICommand<IWeightedTimeRegion>),
                typeof(TimeRegionSelector));

        /// <summary>
        /// Also sets how far down the panel parks when hidden: twice this value. With the default
        /// of 50.0, the panel sits 100 units below its shown position.
        /// </summary>
        public static readonly BindableProperty TimeRegionsHeightRequestProperty =
            BindableProperty.Create(
                nameof(TimeRegionsHeightRequest),
                typeof(double),
                typeof(TimeRegionSelector),
                defaultValue: 50.0);

        /// <summary>
        /// Set once by the constructor. The setter is private, so bindings can only read it.
        /// </summary>
        public static readonly BindableProperty ShowHideCommandProperty =
            BindableProperty.Create(
                nameof(ShowHideCommand),
                typeof(ICommand),
                typeof(TimeRegionSelector));

        #endregion

        #region Public Properties

        public IEnumerable<IWeightedTimeRegion> ComparisonTimeRegions
        {
            get => (IEnumerable<IWeightedTimeRegion>)GetValue(ComparisonTimeRegionsProperty);
            set => SetValue(ComparisonTimeRegionsProperty, value);
        }

        public IWeightedTimeRegion SelectedComparisonTimeRegion
        {
            get => (IWeightedTimeRegion)GetValue(SelectedComparisonTimeRegionProperty);
            set => SetValue(SelectedComparisonTimeRegionProperty, value);
        }

        public ICommand<IWeightedTimeRegion> SelectedComparisonTimeRegionChangedCommand
        {
            get => (ICommand<IWeightedTimeRegion>)GetValue(SelectedComparisonTimeRegionChangedCommandProperty);
            set => SetValue(SelectedComparisonTimeRegionChangedCommandProperty, value);
        }

        public IEnumerable<IWeightedTimeRegion> ReferenceTimeRegions
        {
            get => (IEnumerable<IWeightedTimeRegion>)GetValue(ReferenceTimeRegionsProperty);
            set => SetValue(ReferenceTimeRegionsProperty, value);
        }

        public IWeightedTimeRegion SelectedReferenceTimeRegion
        {
            get => (IWeightedTimeRegion)GetValue(SelectedReferenceTimeRegionProperty);
            set => SetValue(SelectedReferenceTimeRegionProperty, value);
        }

        public ICommand<IWeightedTimeRegion> SelectedReferenceTimeRegionChangedCommand
        {
            get => (ICommand<IWeightedTimeRegion>)GetValue(SelectedReferenceTimeRegionChangedCommandProperty);
            set => SetValue(SelectedReferenceTimeRegionChangedCommandProperty, value);
        }

        public double TimeRegionsHeightRequest
        {
            get => (double)GetValue(TimeRegionsHeightRequestProperty);
            set => SetValue(TimeRegionsHeightRequestProperty, value);
        }

        public ICommand ShowHideCommand
        {
            get => (ICommand)GetValue(ShowHideCommandProperty);
            private set => SetValue(ShowHideCommandProperty, value);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Resolves every collaborator from DependencyService and forwards them to the injecting
        /// constructor.
        /// </summary>
        [ExcludeFromCodeCoverage(Justification = "Part of a constructor with generator code that changes on every build.")]
        public TimeRegionSelector()
            : this(DependencyService.Resolve<ICommandFactory>(),
                   DependencyService.Resolve<ISemaphoreSlim>(),
                   DependencyService.Resolve<ICancellationSynchronizer>(),
                   DependencyService.Resolve<IDispatcher>(),
                   DependencyService.Resolve<ITaskRunner>())
        {
        }

        /// <summary>
        /// Takes the collaborators directly, so the control can be built with substitutes.
        /// </summary>
        internal TimeRegionSelector(
            ICommandFactory commandFactory,
            ISemaphoreSlim semaphore,
            ICancellationSynchronizer cancellationSynchronizer,
            IDispatcher dispatcher,
            ITaskRunner taskRunner)
        {
            m_semaphore = semaphore;
            m_showHideCancellationSynchronizer = cancellationSynchronizer;
            m_dispatcher = dispatcher;
            m_taskRunner = taskRunner;

            // Set before InitializeComponent so the panel starts collapsed, matching m_isHidden
            // being true.
            IsVisible = false;
            InitializeComponent();
            // Created after InitializeComponent because the toggle's animations use the named
            // elements it sets up.
            ShowHideCommand = commandFactory.Create(ShowHide);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns false without animating if a show is already running. Otherwise it completes
        /// with the flag that the show's finished callback receives. A running hide does not block
        /// this, because the show aborts it.
        /// </summary>
        public async Task<bool> PerformShowAsync()
        {
            if (!this.AnimationIsRunning(s_showAnimationName))
            {
                return await PerformShowAnimationAsync().ConfigureAwait(true);
            }

            return false;
        }

        /// <summary>
        /// Mirrors PerformShowAsync for the hide: it is skipped only when a hide is already
        /// running.
        /// </summary>
        public async Task<bool> PerformHideAsync()
        {
            if (!this.AnimationIsRunning(s_hideAnimationName))
            {
                return await PerformHideAnimationAsync().ConfigureAwait(true);
            }

            return false;
        }

        #endregion

        #region Private Methods

        void ShowHide()
        {
            // Runs the toggle with CancellationToken.None, so only the synchronizer's token can
            // stop it.
            m_taskRunner.RunSilently(async () =>
            {
                // Cancels the token of any earlier toggle and gets a fresh source for this one.
                // For example, with three quick taps, the second cancels the first's wait if it
                // has not entered yet, and the third cancels the second's. Only the toggle holding
                // the semaphore and the latest one survive.
                var cancellationTokenSource = await m_showHideCancellationSynchronizer.CancelAndCreateAsync().ConfigureAwait(false);

                // A wait cancelled by a newer toggle throws OperationCanceledException. The
                // exception is swallowed, so that toggle does nothing and leaves m_isHidden
                // unchanged.
                try
                {
                    // The semaphore stays held until the show or hide task returned through the
                    // dispatcher completes, so the flip below cannot interleave with another
                    // toggle.
                    using (await m_semaphore.EnterAsync(cancellationTokenSource.Token).ConfigureAwait(false))
                    {
                        if (m_isHidden)
                        {
                            await m_dispatcher.InvokeAsync(PerformShowAsync).ConfigureAwait(false);
                        }
                        else
                        {
                            await m_dispatcher.InvokeAsync(PerformHideAsync).ConfigureAwait(false);
                        }

                        // Flipped whatever bool the animation produced, so the next toggle runs
                        // the opposite animation.
                        m_isHidden = !m_isHidden;
                    }
                }
                catch (OperationCanceledException)
                {
                }
            }, CancellationToken.None);
        }

        Task<bool> PerformShowAnimationAsync()
        {
            // Completed only from the finished callback, so awaiting callers resume when the
            // animation ends or is aborted by a hide.
            var tcs = new TaskCompletionSource<bool>();

            // Stops a running hide so the two animations do not fight over Opacity and
            // TranslationY. Its finished callback runs here and collapses the panel.
            this.AbortAnimation(s_hideAnimationName);

            // Made visible after the abort and before the animation starts, or the fade and slide
            // would not be seen.
            IsVisible = true;

            var showAnimation = new Animation();
            // The child animations start from the current Opacity and TranslationY; an aborted
            // hide has parked the panel below, so the show slides up from there.
            AddShowSelectionAnimation(showAnimation);

            showAnimation.Commit(
                this,
                s_showAnimationName,
                length: s_animationDurationInMilliseconds,
                finished: (_, finished) =>
                {
                    // Both lists scroll to their selected items once the panel is back in place.
                    m_comparison.ScrollToSelectedItem();
                    m_reference.ScrollToSelectedItem();
                    tcs.SetResult(finished);
                });

            return tcs.Task;
        }

        [ExcludeFromCodeCoverage(Justification = "Animations are tested but the test doesn't track animations.")]
        Task<bool> PerformHideAnimationAsync()
        {
            // As with the show, the task is completed only from the finished callback.
            var tcs = new TaskCompletionSource<bool>();

            // Stops a running show so the hide takes over from the panel's current opacity and
            // position.
            this.AbortAnimation(s_showAnimationName);

            var hideAnimation = new Animation();
            AddHideSelectionAnimation(hideAnimation);

            // The rate is a frame interval of 16 ms across the 500 ms run.
            hideAnimation.Commit(
                this,
                s_hideAnimationName,
                rate: 16,
                length: s_animationDurationInMilliseconds,
                finished: (_, finished) =>
                {
                    // Snaps the panel to its parked offset even when the slide was cut short, so
                    // TranslationY always matches the hidden state a later show starts from.
                    m_stackLayout.TranslationY = TimeRegionsHeightRequest * 2;
                    // The panel is collapsed only after the slide, so it stays visible while it
                    // moves away.
                    IsVisible = false;
                    tcs.SetResult(finished);
                });

            return tcs.Task;
        }

        /// <summary>
        /// Adds an opacity child going from the current value to 0 with CubicIn between 0.2 and
        /// 1.0. It also adds a TranslationY child going from the current value down to twice
        /// TimeRegionsHeightRequest with CubicInOut over the whole run. Start values are read at
        /// call time, so they reflect any aborted show.
        /// </summary>
        void AddHideSelectionAnimation(Animation parentAnimation)
        {
            parentAnimation.Add(
                beginAt: s_opacityFadePercentage,
                finishAt: 1.0,
                animation: new Animation(
                    v => m_stackLayout.Opacity = v,
                    m_stackLayout.Opacity,
                    0,
                    Easing.CubicIn));

            parentAnimation.Add(
                beginAt: 0.0,
                finishAt: 1.0,
                animation: new Animation(
                    v => m_stackLayout.TranslationY = v,
                    m_stackLayout.TranslationY,
                    TimeRegionsHeightRequest * 2,
                    Easing.CubicInOut));
        }

        /// <summary>
        /// Counterpart of the hide. Opacity reaches 1 over the first 0.2 with CubicOut, so the
        /// panel is fully opaque after 100 ms while TranslationY keeps easing back to 0 for the
        /// full 500 ms.
        /// </summary>
        void AddShowSelectionAnimation(Animation parentAnimation)
        {
            parentAnimation.Add(
               beginAt: 0.0,
               finishAt: s_opacityFadePercentage,
               animation: new Animation(
                   v => m_stackLayout.Opacity = v,
                   m_stackLayout.Opacity,
                   1,
                   Easing.CubicOut));

            parentAnimation.Add(
                beginAt: 0.0,
                finishAt: 1.0,
                animation: new Animation(
                    v => m_stackLayout.TranslationY = v,
                    m_stackLayout.TranslationY,
                    0,
                    Easing.CubicInOut));
        }

        #endregion
    }
}
