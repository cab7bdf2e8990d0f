/*
 * Gives pages and view items a visibility action, Visible by default.
 */
namespace NORRIRA.Forms.Domain.Entities;

using System.Text.Json.Serialization;
using Shared.Enums;


public class ViewItemVisibility
{
    public ActionType Visibility { get; set; } = ActionType.Visible;
}
