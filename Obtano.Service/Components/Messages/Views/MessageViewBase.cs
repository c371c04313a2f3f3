/*
 * Base view for one service message: it wraps the message in a MessageViewModel as DataContext and
 * drives its own entry and exit animations in code. Show slides the view up 15 units into place
 * while fading it in. Hide slides it further up and fades it out, then collapses its height, and
 * only after that collapse raises HideCompleted. Subscribers therefore learn when the view takes
 * no space and can be removed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Obtano.Service.Components.Messages.ViewModels;

namespace Obtano.Service.Components.Messages.Views
{
    /// <summary>
    /// Base class for message views.
    /// </summary>
    internal class MessageViewBase : UserControl
    {
        #region Fields (1) 

        /// <summary>
        /// Backing delegate for HideCompleted; the accessors and the completion handler in Hide
        /// touch it only under lock(this).
        /// </summary>
        private EventHandler _hideCompleted;

        #endregion Fields

        #region Constructors (1) 

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageViewBase"/> class.
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        public MessageViewBase(ServiceMessage message)
        {
            DataContext = new MessageViewModel(this, message);
            // Starts fully transparent so nothing shows before Show fades it in.
            Opacity = 0.0;
        }

        #endregion Constructors 

        #region Properties (1) 

        /// <summary>
        /// The view model of the message.
        /// </summary>
        public MessageViewModel ViewModel
        {
            get { return (MessageViewModel)DataContext; }
        }

        #endregion Properties 

        #region Events (1) 

        /// <summary>
        /// Occurs when hide has been completed.
        /// </summary>
        public event EventHandler HideCompleted
        {
            add
            {
                lock (this)
                {
                    _hideCompleted = (EventHandler)Delegate.Combine(_hideCompleted, value);
                }
            }
            remove
            {
                lock (this)
                {
                    _hideCompleted = (EventHandler)Delegate.Remove(_hideCompleted, value);
                }
            }
        }

        #endregion Events 

        #region Methods (2) 

        public void Show()
        {
            Opacity = 0.0;
            // A new transform on each call lets the Y animation start from 15 even if an earlier
            // Show or Hide left the transform moved or animated.
            RenderTransform = new TranslateTransform(0, 15);
            // Y goes from 15 to 0 over 200 ms, so the view rises into place.
            var sizeAnimation = new DoubleAnimation(15, 0, new TimeSpan(0,0,0,0,200));
            sizeAnimation.EasingFunction = new CircleEase { EasingMode = EasingMode.EaseOut };
            var opacityAnimation = new DoubleAnimation(1, new TimeSpan(0, 0, 0, 0, 200));
            opacityAnimation.EasingFunction = new CircleEase { EasingMode = EasingMode.EaseOut };
            RenderTransform.BeginAnimation(TranslateTransform.YProperty, sizeAnimation);
            BeginAnimation(OpacityProperty, opacityAnimation);
        }

        public void Hide()
        {
            Opacity = 1.0;
            RenderTransform = new TranslateTransform(0, 0);
            // Pins Height to the current rendered height, because an Auto (NaN) height gives the
            // later height animation no number to start from.
            Height = ActualHeight;
            // With no From value, Y runs from the fresh transform's 0 to -15, so the view drifts
            // up while fading.
            var sizeAnimation = new DoubleAnimation(-15, new TimeSpan(0, 0, 0, 0, 200));
            sizeAnimation.EasingFunction = new CircleEase { EasingMode = EasingMode.EaseOut };
            var transAnimation = new DoubleAnimation(0, new TimeSpan(0, 0, 0, 0, 200));
            transAnimation.EasingFunction = new CircleEase { EasingMode = EasingMode.EaseOut };
            var heightAnimation = new DoubleAnimation(0, new TimeSpan(0, 0, 0, 0, 200));
            heightAnimation.EasingFunction = new CircleEase { EasingMode = EasingMode.EaseOut, };
            // The collapse waits 200 ms for the slide and fade to end, so a full hide takes 400 ms
            // before HideCompleted fires.
            heightAnimation.BeginTime = new TimeSpan(0, 0, 0, 0, 200);
            heightAnimation.Completed += (sender, args) =>
                {
                    EventHandler handler;
                    // Copies the delegate under the lock and invokes it outside, so handlers never
                    // run while the lock is held.
                    lock (this)
                    {
                        handler = _hideCompleted;
                    }

                    if (handler != null)
                    {
                        handler(this, EventArgs.Empty);
                    }
                };
            RenderTransform.BeginAnimation(TranslateTransform.YProperty, sizeAnimation);
            BeginAnimation(OpacityProperty, transAnimation);
            BeginAnimation(HeightProperty, heightAnimation);
        }

        #endregion Methods 
    }
}
