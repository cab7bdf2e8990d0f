using Microsoft.EntityFrameworkCore;
using NORRIRA.Forms.Domain.Entities;

namespace NORRIRA.Forms.SQL.Persistence.Data;

/// <summary>
/// Model steps shared by the design-time factory and the running API: the form layout objects
/// held on a version are not tables.
/// </summary>
public static class ModelBuilderHandler
{
    public static void Handle(ModelBuilder modelBuilder)
    {
        modelBuilder.Ignore<Form>();
    }
}
