/*
 * Declares PlatformClass1, a public class with no members or behavior.
 */
namespace NORRIRA.Forms.Mobile.Infrastructure;

public class PlatformClass1
{

}
