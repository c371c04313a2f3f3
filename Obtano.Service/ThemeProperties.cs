using System;
using System.ComponentModel;
using System.Windows.Media;

namespace Obtano.Service {
  public class ThemeProperties : INotifyPropertyChanged {
    private static ThemeProperties _instance;

    public static ThemeProperties Instance {
      // Created on first access and reused afterwards.
      get { return _instance ?? (_instance = new ThemeProperties()); }
    }

    private ThemeColor _themeColor = Service.ThemeColor.Yellow;
    public ThemeColor ThemeColor {
      get { return _themeColor; }
      set {
        // Notifies only on a real change. ThemeBrush is notified as well because it is derived
        // from ThemeColor.
        if (!_themeColor.Equals(value)) {
          _themeColor = value;
          _propertyChanged(this, new PropertyChangedEventArgs("ThemeColor"));
          _propertyChanged(this, new PropertyChangedEventArgs("ThemeBrush"));
        }
      }
    }

    private static readonly Brush ThemeWhiteBrush = new SolidColorBrush(Colors.White);
    /// <summary>
    /// Static brushes are shared by every instance. Yellow is RGB 255,221,56.
    /// </summary>
    private static readonly Brush ThemeYellowBrush = new SolidColorBrush(Color.FromRgb(255, 221, 56));
    public Brush ThemeBrush {
      get {
        switch (ThemeColor) {
          case ThemeColor.White:
            return ThemeWhiteBrush;
          case ThemeColor.Yellow:
            return ThemeYellowBrush;
          default:
            // Any value other than White falls back to the yellow brush.
            return ThemeYellowBrush;
        }
      }
    }

    #region Events

    #region INotifyPropertyChanged Members

    /// <summary>
    /// Starts as an empty delegate so the setter can invoke it without a null check, even after
    /// every subscriber is removed.
    /// </summary>
    private PropertyChangedEventHandler _propertyChanged = delegate { };
    public event PropertyChangedEventHandler PropertyChanged {
      add { _propertyChanged += value; }
      remove { _propertyChanged -= value; }
    }

    #endregion

    #endregion
  }
}
