/*
 * Holds the fields every stored row shares: key, owning application, and the creator and
 * last-change stamps.
 */
namespace GALREVAN.Framework.Common;

public class BaseEntity
{
    public Guid Id { get; set; }

    public Guid ApplicationId { get; set; }

    public Guid CreatedByUserId { get; set; }

    public DateTime CreatedOnDate { get; set; }

    public Guid? LastModifiedByUserId { get; set; }

    public DateTime? LastModifiedOnDate { get; set; }
}
