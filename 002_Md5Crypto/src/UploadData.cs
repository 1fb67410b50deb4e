// Game class missing from the shipped scripts, written from its callers: WebServices' holder for
// uploaded data; WebServices only creates it.
public class UploadData
{
}
