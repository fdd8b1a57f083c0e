namespace Belmebex.Base.Controls
{
	/// <summary>
	/// Defines the signature of a function used to handle the click event
	/// raised by an object that contains one or many check boxes.
	/// </summary>
	public delegate void CheckBoxClickedHandler(bool state);
}
