using System;

namespace Obtano.Service.Annotations {
  /// <summary>
  /// Член используется неявно (привязками XAML).
  /// </summary>
  [AttributeUsage(AttributeTargets.All)]
  internal sealed class UsedImplicitlyAttribute : Attribute {
  }
}
