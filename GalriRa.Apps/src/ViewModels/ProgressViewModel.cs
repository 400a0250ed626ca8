using System;

using GalriRa.Apps.Operations;

using Qualefen;
using Qualefen.Extensions;
using Qualefen.Input;
using Qualefen.Presentation;
using Qualefen.Threading;

namespace GalriRa.Apps.ViewModels
{
  /// <summary>
  /// Represents a base implementation of the <see cref="IProgressViewModel{TProgressOperation}"/> type.
  /// </summary>
  /// <typeparam name="TProgressOperation">The type of <see cref="IProgressOperation"/> to be represented by this view-model.</typeparam>
  public class ProgressViewModel<TProgressOperation> : NotificationObject, IProgressViewModel<TProgressOperation>, IDisposable
    where TProgressOperation : class, IProgressOperation
  {
    #region Fields
    private readonly IDispatcher m_dispatcher;
    private readonly object m_lock = new object();
    private bool m_isDisposed;
    private bool m_show;
    private bool m_cancelled;
    private double m_progress;
    private string m_progressDescription;
    private TProgressOperation m_operation;
    #endregion // Fields

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ProgressViewModel{TProgressOperation}"/> class.
    /// </summary>
    public ProgressViewModel(IDispatcher dispatcher, ICommandFactory commandFactory)
    {
      // The command factory is only needed here to build CancelCommand, so it is not stored.
      if(commandFactory is null)
      {
        throw new ArgumentNullException("commandFactory");
      }

      m_dispatcher = dispatcher ?? throw new ArgumentNullException("dispatcher");

      this.CancelCommand = commandFactory.Create(this.Cancel, () =>
      {
        return !this.Cancelled;
      });
    }

    #endregion // Constructors

    #region Methods

    /// <inheritdoc />
    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Dispose of the resources used by the receiver.
    /// </summary>
    /// <param name="disposing">
    /// <see langword="true"/> if the receiver is being disposing; otherwise, <see langword="false"/>.
    /// </param>
    protected virtual void Dispose(bool disposing)
    {
      // Repeated calls are no-ops; only the managed path unsubscribes from the operation's events.
      if(!m_isDisposed && disposing)
      {
        m_isDisposed = true;

        if(m_operation != null)
        {
          m_operation.ProgressPercentage.ValueChanged -= this.m_operation_ProgressPercentage_ValueChanged;
          m_operation.ProgressDescription.ValueChanged -= this.m_operation_ProgressDescription_ValueChanged;
        }
      }
    }

    /// <summary>
    /// Detaches from the operation before calling its Cancel, so progress reported while cancelling
    /// cannot overwrite the "cancelling" description. Does nothing when Reset has never been
    /// called.
    /// </summary>
    internal void Cancel()
    {
      lock(m_lock)
      {
        if(m_operation != null)
        {
          // Set before the command is re-queried so its can-execute check (not Cancelled) disables
          // the cancel button.
          this.Cancelled = true;
          this.CancelCommand.ChangeCanExecute();

          m_operation.ProgressPercentage.ValueChanged -= this.m_operation_ProgressPercentage_ValueChanged;
          m_operation.ProgressDescription.ValueChanged -= this.m_operation_ProgressDescription_ValueChanged;

          this.ProgressDescription = Resources.ProgressViewModel_Cancelling;

          m_operation.Cancel();
        }
      }
    }
    #endregion // Methods

    #region Properties

    /// <summary>
    /// <see langword="true"/> if the progress control should be visible; otherwise, <see langword="false"/>.
    /// </summary>
    public bool Show
    {
      get => m_show;
      set => this.SetProperty(ref m_show, value);
    }

    /// <inheritdoc />
    public double ProgressPercentage
    {
      get => m_progress;
      private set => this.SetProperty(ref m_progress, value);
    }

    /// <inheritdoc />
    public string ProgressDescription
    {
      get => m_progressDescription;
      private set => this.SetProperty(ref m_progressDescription, value);
    }

    /// <summary>
    /// <see langword="true"/> if the operation has been cancelled; otherwise, <see langword="false"/>.
    /// </summary>
    public bool Cancelled
    {
      get => m_cancelled;
      private set => this.SetProperty(ref m_cancelled, value);
    }

    /// <inheritdoc />
    public ICommand CancelCommand { get; }
    #endregion // Properties

    #region Event handlers

    /// <inheritdoc />
    public void Reset(TProgressOperation operation)
    {
      // Rejecting null before taking the lock leaves the current operation and its subscriptions
      // untouched.
      _ = operation ?? throw new ArgumentNullException(nameof(operation));

      lock(m_lock)
      {
        // A new operation starts uncancelled, so the cancel command becomes executable again.
        this.Cancelled = false;
        this.CancelCommand.ChangeCanExecute();

        // Unsubscribe from the previous operation first, or its late progress events would still
        // update this view-model.
        if(m_operation != null)
        {
          m_operation.ProgressPercentage.ValueChanged -= this.m_operation_ProgressPercentage_ValueChanged;
          m_operation.ProgressDescription.ValueChanged -= this.m_operation_ProgressDescription_ValueChanged;
        }

        // The initial description and a zero percentage are pushed through the dispatcher because
        // the bound properties raise change notifications.
        m_dispatcher.CallOrInvoke(() =>
        {
          this.ProgressDescription = operation.ProgressDescription.Value;
          this.ProgressPercentage = 0;
        });

        // Subscriptions are attached only after the reset is queued, all under the lock, so Cancel
        // sees either the old or the new operation, never a half-swapped one.
        m_operation = operation;

        m_operation.ProgressPercentage.ValueChanged += this.m_operation_ProgressPercentage_ValueChanged;
        m_operation.ProgressDescription.ValueChanged += this.m_operation_ProgressDescription_ValueChanged;
      }
    }

    private void m_operation_ProgressDescription_ValueChanged(object sender, ValueChangedEventArgs<string> e)
    {
      // Use 'Invoke' so the operation doesn't have to wait around.

      m_dispatcher.Invoke(() =>
      {
        this.ProgressDescription = e.NewValue;
      });
    }

    private void m_operation_ProgressPercentage_ValueChanged(object sender, ValueChangedEventArgs<double> e)
    {
      // Use 'Invoke' so the operation doesn't have to wait around.

      m_dispatcher.Invoke(() =>
      {
        this.ProgressPercentage = e.NewValue;
      });
    }
    #endregion // Event handlers
  }
}
