using NORRIRA.Forms.Shared.Enums;

namespace NORRIRA.Forms.Tests;

public class SharedEnumTests
{
    [Fact]
    public void ServerSuccessIsWhatTheMobileTestsForAndStoredNumbersStay()
    {
        Assert.Equal(SubmissionResultType.Completed, SubmissionResultType.Created);
        Assert.NotEqual(SubmissionResultType.Completed, SubmissionResultType.NotSuccessful);
        Assert.Equal(ActionType.Hide, ActionType.Hidden);
        Assert.Equal(ActionType.Show, ActionType.Visible);
        Assert.Equal(PageDirection.Forward, PageDirection.Next);
        Assert.Equal(3, (int)ActionType.Required);
        Assert.NotEqual(ActionType.Required, ActionType.Visible);
        Assert.Equal(19, (int)FieldType.Section);
    }
}
