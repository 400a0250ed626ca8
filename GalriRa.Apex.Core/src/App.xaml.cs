using System;
using System.Diagnostics.CodeAnalysis;
using GalriRa.Apex.Core.Controls;
using GalriRa.Apex.Core.Themes;
using GalriRa.Apex.Core.Windows;
using GalriRa.Apps;
using GalriRa.Apps.Services;
using Qualefen.Services;

namespace GalriRa.Apex.Core
{
    /// <summary>
    /// Represents the main application class, managing the application lifecycle and service dependencies.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class App : Microsoft.Maui.Controls.Application, IApplication, IHasScope, IThemedApp
    {
        /// <summary>
        /// Held only for OnStart; migrations are not run from the constructor.
        /// </summary>
        private readonly IMigrationService m_migrationService;
        private readonly Func<MainWindow> m_mainWindowFactory;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="App"/> class with the specified dependencies.
        /// </summary>
        /// <param name="migrationService">The service for managing database or configuration migrations.</param>
        /// <param name="mainWindowFactory">The factory for creating the main application window.</param>
        /// <param name="dependencyService">The scoped dependency service for this application.</param>
        public App(IMigrationService migrationService, Func<MainWindow> mainWindowFactory, IScopedDependencyService dependencyService)
        {
            m_migrationService = migrationService;
            m_mainWindowFactory = mainWindowFactory;
            DependencyService = dependencyService;

            // Loads the merged resource dictionaries declared in XAML. Order matters there: a
            // later dictionary overrides keys defined by an earlier one.
            InitializeComponent();
        }

        #endregion

        /// <summary>
        /// Called when the application starts, performing necessary migrations before proceeding.
        /// </summary>
        protected override void OnStart()
        {
            // The base start logic runs first, and the wait blocks until every registered
            // migration has finished, so nothing created after startup sees unmigrated data. A
            // failed migration, returned or thrown, is logged by the migration service and does
            // not stop startup.
            base.OnStart();

            // Run database or other migrations synchronously before proceeding with startup
            m_migrationService
                .MigrateAsync()
                .Wait();
        }

        /// <summary>
        /// Creates the main application window using the provided activation state.
        /// </summary>
        /// <param name="activationState">The current activation state of the application.</param>
        /// <returns>The created main <see cref="Microsoft.Maui.Controls.Window"/>.</returns>
        protected override Microsoft.Maui.Controls.Window CreateWindow(Microsoft.Maui.IActivationState? activationState)
        {
            // The factory resolves a new MainWindow from the container on each call, so every
            // window the platform requests gets its own instance and dependencies.
            return m_mainWindowFactory.Invoke();
        }

        /// <summary>
        /// Gets the scoped dependency service for this application.
        /// </summary>
        public IScopedDependencyService DependencyService { get; }

        /// <summary>
        /// Gets the current theme of the application.
        /// </summary>
        public Theme AppTheme => Theme.Default;

        /// <summary>
        /// Gets the strongly-typed current application instance.
        /// Handles the nullable base class gracefully.
        /// </summary>
        public static new App Current => (App)Microsoft.Maui.Controls.Application.Current!;

        /// <summary>
        /// Quits the application.
        /// </summary>
        void IApplication.Quit()
        {
            // Explicit implementation so callers holding IApplication can quit without depending
            // on the MAUI base type.
            base.Quit();
        }
    }
}
