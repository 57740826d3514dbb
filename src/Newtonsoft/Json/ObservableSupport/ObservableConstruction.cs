/*
 * Declares the property-changing and collection-changed notification interfaces, the action enum
 * for collection changes, and the handler delegates these events use.
 */
using System.Collections.Specialized;
using System.ComponentModel;

namespace Newtonsoft.Json.ObservableSupport
{
	public interface INotifyPropertyChanging
	{
		event PropertyChangingEventHandler PropertyChanging;
	}

	public interface INotifyCollectionChanged
	{
		event NotifyCollectionChangedEventHandler CollectionChanged;
	}

	/// <summary>
	/// Explicit values run 0 to 4, so Add is 0 and Reset is 4.
	/// </summary>
	public enum NotifyCollectionChangedAction
	{
		Add = 0,
		Remove = 1,
		Replace = 2,
		Move = 3,
		Reset = 4
	}

	public delegate void AddingNewEventHandler(object sender, AddingNewEventArgs e);
	public delegate void PropertyChangingEventHandler(object sender, PropertyChangingEventArgs e);

	public delegate void NotifyCollectionChangedEventHandler(object sender, NotifyCollectionChangedEventArgs e);
}
