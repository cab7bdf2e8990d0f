/*
 * Classifies a data item, and None is the default zero value.
 */
using NORRIRA.Forms.Interface.Adapter.Interfaces;

namespace NORRIRA.Forms.Interface.Adapter.Models.DataView
{
	public enum DataItemType { None, Field, Section, Image }
}
