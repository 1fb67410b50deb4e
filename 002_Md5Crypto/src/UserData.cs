// Game class missing from the shipped scripts, written from its callers: the friend list
// WebServices posts as JSON. friendIds must stay the first field: WebServices strips the leading
// {"friendIds": with Substring(13).
using System;
using System.Collections.Generic;

[Serializable]
public class UserData
{
    public List<string> friendIds;

    public UserData(int count)
    {
        friendIds = new List<string>(count);
    }
}
