public class OfflineMessage : CustomBufMessage
{
}
