using System;
using System.Collections.Generic;

/// <summary>
/// The saved form of the room's trash.
/// </summary>
[Serializable]
public class TrashList
{
    public List<TrashData> list = new List<TrashData>();
}
