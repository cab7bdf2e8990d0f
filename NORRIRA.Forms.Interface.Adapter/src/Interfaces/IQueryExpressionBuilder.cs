namespace NORRIRA.Forms.Interface.Adapter.Interfaces
{
	/// <summary>
	/// Interface for building query expressions for filtering data.
	/// </summary>
	public interface IQueryExpressionBuilder
	{
		/// <summary>
		/// Operator and value are passed as strings, so parsing them is left to the implementation.
		/// </summary>
		void BuildQuery(string fieldId, string operatorType, string value);
	}
}
