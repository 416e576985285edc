using System.Collections.Generic;

// диалоги города, ожидающие показа
public class TownDialoguesState
{
    public List<int> List = new List<int>();

    public bool Any()
    {
        return List.Count > 0;
    }
}
