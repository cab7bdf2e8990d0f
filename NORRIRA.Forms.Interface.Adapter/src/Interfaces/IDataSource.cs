using NORRIRA.Forms.Interface.Adapter.Models.DataView;

namespace NORRIRA.Forms.Interface.Adapter.Interfaces
{
	/// <summary>
	/// Provides methods for accessing and updating data fields.
	/// </summary>
	public interface IDataSource
	{
		/// <summary>
		/// Retrieves the value of a specific field.
		/// </summary>
		/// <param name="fieldId">The ID of the field.</param>
		/// <returns>The value of the field.</returns>
		public object GetValue(string fieldId);

		/// <summary>
		/// Updates the source with new data.
		/// </summary>
		/// <param name="source">The data source to update.</param>
		public void UpdateSource(object source);
	}
}
