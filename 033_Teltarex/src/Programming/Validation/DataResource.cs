namespace Teltarex.Programming.Validation
{
	using System;
	using System.Windows;

	/// <summary>
	/// Freezable resource that exposes a bindable target object.
	/// </summary>
	public class DataResource : Freezable
	{
		/// <summary>
		/// A DependencyProperty allowing access to the validated object.
		/// </summary>
		public static readonly DependencyProperty BindingTargetProperty =
			DependencyProperty.Register(
				nameof(BindingTarget),
				typeof(object),
				typeof(DataResource),
				new UIPropertyMetadata(null));

		/// <summary>
		/// Gets or sets a value indicating the binding target.
		/// </summary>
		public object BindingTarget
		{
			get { return this.GetValue(BindingTargetProperty); }
			set { this.SetValue(BindingTargetProperty, value); }
		}

		/// <summary>
		/// Creates a new instance of the <see cref="DataResource"/>.
		/// </summary>
		/// <returns>A new <see cref="DataResource"/>.</returns>
		protected override Freezable CreateInstanceCore()
		{
			// Creates an instance of the runtime type so that derived resources clone to their own
			// type. Every subclass therefore needs a public parameterless constructor.
			return (Freezable)Activator.CreateInstance(this.GetType());
		}

		/// <summary>
		/// Performs a deep copy of the <see cref="DataResource"/>.
		/// </summary>
		/// <remarks>
		/// The actual data in <see cref="DataResource.BindingTarget"/> is not deep copied.
		/// </remarks>
		/// <param name="sourceFreezable">The object to copy the data from.</param>
		protected sealed override void CloneCore(Freezable sourceFreezable)
		{
			// The base copy takes the dependency property values, so a clone shares the same
			// BindingTarget object reference as its source.
			base.CloneCore(sourceFreezable);
		}
	}
}
