namespace Obtano.Service
{
	#region Using Directives

	using System;

	#endregion

	/// <summary>
	///   Represent user settings.
	/// </summary>
	public sealed class ServiceSettings
	{
		#region Events

		/// <summary>
		///   Occurs, when <see cref="SignalLevel"/> was changed.
		/// </summary>
		public event EventHandler SignalLevelChanged;
		/// <summary>
		///   Occurs, when <see cref="SignalType"/> was changed.
		/// </summary>
		public event EventHandler SignalTypeChanged;
		/// <summary>
		///   Occurs, when any settings was changed.
		/// </summary>
		public event EventHandler Changed;

		#endregion

		#region Fields

		/// <summary>
		/// Assigning the value already held raises no events.
		/// </summary>
		private int _signalLevel;
		private SignalType _signalType = SignalType.Normal;

		#endregion

		#region Constructors and Destructor

		/// <summary>
		///   Initializes a new instance of the <see cref="ServiceSettings"/> class.
		/// </summary>
		internal ServiceSettings()
		{
		}

		#endregion

		#region Properties

		public int SignalLevel
		{
			get { return _signalLevel; }

			set
			{
				if (_signalLevel != value)
				{
					_signalLevel = value;

					EventHandler handler;
					// The delegate is copied under the lock and invoked outside it. The null check
					// and the call therefore act on the same snapshot, and handlers can subscribe
					// without deadlocking.
					lock (this)
					{
						handler = SignalLevelChanged;
					}
					if (handler != null)
					{
						handler(this, EventArgs.Empty);
					}

					// Changed always follows the specific event. The field is already updated, so
					// both handlers read the new value.
					lock (this)
					{
						handler = Changed;
					}
					if (handler != null)
					{
						handler(this, EventArgs.Empty);
					}
				}
			}
		}

		public SignalType SignalType
		{
			get { return _signalType; }
			set
			{
				if (_signalType != value)
				{
					_signalType = value;

					EventHandler handler;
					lock (this)
					{
						handler = SignalTypeChanged;
					}
					if (handler != null)
					{
						handler(this, EventArgs.Empty);
					}

					lock (this)
					{
						handler = Changed;
					}
					if (handler != null)
					{
						handler(this, EventArgs.Empty);
					}
				}
			}
		}

		#endregion
	}
}
