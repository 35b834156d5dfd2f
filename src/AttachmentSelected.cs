/// <summary>
/// Records choosing an attachment, storing the animal type and the attachment name unchanged.
/// </summary>
public class AttachmentSelected : BaseAnalyticsEvent
{
	public AttachmentSelected (string animalType, string attachmentName)
	{
		AddParam ("AnimalType", animalType);
		AddParam ("AttachmentName", attachmentName);
	}

	public override string Category { get { return "AttachmentSelected"; } }
}
