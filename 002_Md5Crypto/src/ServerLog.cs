// Game class missing from the shipped scripts, written from its callers: WebServices' holder for
// the server log-in; WebServices only creates it.
public class ServerLog
{
}
