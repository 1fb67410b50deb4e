// Game class missing from the shipped scripts, written from its callers: WebServices' holder for
// fetched data; WebServices only creates it.
public class FetchData
{
}
