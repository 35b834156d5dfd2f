/// <summary>
/// A plain mutable pair of animal type and attachment name. Animal looks attachments up by this
/// name, and since no equality is defined, instances compare by reference.
/// </summary>
public class Attachment {
    private string m_animalType;
    private string m_attachmentName;

    public Attachment(string animalType, string attachmentName) {
        m_animalType = animalType;
        m_attachmentName = attachmentName;
    }

    public string AttachmentName {
        get {
            return m_attachmentName;
        }
        set {
            m_attachmentName = value;
        }
    }

    public string AnimalType {
        get {
            return m_animalType;
        }
        set {
            m_animalType = value;
        }
    }
}
