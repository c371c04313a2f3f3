using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using DictationApp.Activation.Helpers;

namespace DictationApp.Activation
{
    using System;
    using log4net;

    /// <summary>
    /// <para>Provides methods to perform activation.</para>
    /// It raises three events: Completed, Cancelled and Failed.
    /// </summary>
    internal sealed class Activator
    {
        /// <summary>
        /// Logger of the activation process.
        /// </summary>
        private readonly ILog _logger = LogManager.GetLogger(typeof(Activator));

        /// <summary>
        /// We need this CancellationTokenSource to have the ability to cancel some extent of our tasks.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// Represents the worker-thread of the current activation.
        /// </summary>
        private Thread _activationThread = null;

        /// <summary>
        /// Perform activation and raise one of: Completed, Failed or Cancelled.
        /// </summary>
        /// <param name="key">Activation key.</param>
        /// <param name="email">Client's email.</param>
        /// <param name="job">Client's job.</param>
        public async void Activate(string key, string email, string job)
        {
            PrepareActivation();

            var result = await TryActivate(_cancellationTokenSource.Token,
                new Dictionary<int, string> {{1, key}, {4, email}, {3, job}}, TimeSpan.FromSeconds(1.5));

            switch (result.ResultType)
            {
                case ActivationResultType.NoConnection:
                    RaiseCancelled();
                    break;
                case ActivationResultType.Success:                 
                    RaiseCompleted();
                    break;
                case ActivationResultType.Fail:                   
                    RaiseFailed();
                    break;
            }

            _activationThread = null;
        }

        /// <summary>
        /// Cancels the last activation process if it was.
        /// </summary>
        public void Cancel()
        {
            if (_activationThread != null && _activationThread.IsAlive)
            {
                _activationThread.Abort();          
            }
        }

        /// <summary>
        /// Occurs when the activation was successful.
        /// </summary>
        public event EventHandler Completed;

        /// <summary>
        /// Occurs when there is no connection to the activation server.
        /// </summary>
        public event EventHandler Cancelled;

        /// <summary>
        /// Occurs then activation was incorrect.
        /// </summary>
        public event EventHandler Failed;

        private void RaiseCompleted()
        {
            var completed = Completed;

            if (completed != null)
                completed(this, EventArgs.Empty);
        }

        private void RaiseCancelled()
        {
            var cancelled = Cancelled;

            if (cancelled != null)
                cancelled(this, EventArgs.Empty);
        }

        private void RaiseFailed()
        {
            var failed = Failed;

            if (failed != null)
                failed(this, EventArgs.Empty);
        }

        private void PrepareActivation()
        {
            _cancellationTokenSource = new CancellationTokenSource();
            _cancellationTokenSource.CancelAfter(TimeSpan.FromSeconds(20));
        }

        private async Task<ActivationResultEMS> TryActivate(CancellationToken token,
            Dictionary<int, string> properties, TimeSpan minDuration)
        {
            Func<ActivationResultEMS> activationBlock = () =>
            {
                var result = EMSWrapper.PingChecker.GetPingRatioForEMS();
                if (result < 0.000001)
                {
                    _logger.Info("Activation FAILED: no connection");

                    return new ActivationResultEMS() {ResultType = ActivationResultType.NoConnection};
                }

                token.ThrowIfCancellationRequested();

                _activationThread = Thread.CurrentThread;
                {
                    var EMSWrapperActivationResult = new EMSWrapper.OneStepActivationImpl().OneStepActivation(ref properties, 5);
                    if (EMSWrapperActivationResult.isSuccessActivation)
                        _logger.Info("Activation result is SUCCESS.");
                    else
                        _logger.Info(string.Format("Activation result is FAILED with message: {0}", EMSWrapperActivationResult.errorTextActivation));

                    return new ActivationResultEMS()
                    {
                        ResultType = EMSWrapperActivationResult.isSuccessActivation ? ActivationResultType.Success : ActivationResultType.Fail,
                        ErrorText = EMSWrapperActivationResult.errorTextActivation
                    };
                }
            };
            var sw = new Stopwatch();

            ActivationResultEMS result = null;

            sw.Start();

            try
            {
                result = await Task.Run(activationBlock, token);
            }
            catch (OperationCanceledException ex)
            {
                _logger.Error(ex);

                result = new ActivationResultEMS() {ResultType = ActivationResultType.Canceled};
            }
            catch (ThreadAbortException ex)
            {
                _logger.Error(ex);

                result = new ActivationResultEMS() {ResultType = ActivationResultType.Canceled};
            }
            catch (Exception ex)
            {
                _logger.Error(ex);

                result = new ActivationResultEMS()
                {
                    ResultType = ActivationResultType.Fail,
                    ErrorText = ex.Message
                };
            }

            sw.Stop();

            if (sw.Elapsed < minDuration)
                await Task.Delay(minDuration - sw.Elapsed);

            return result;
        }
    }
}
