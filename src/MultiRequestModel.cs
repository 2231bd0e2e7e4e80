/// <summary>
/// One request of BaseMonoBehaviour.SendWCFMultiRequest; its reply is stored under result_key.
/// </summary>
public class MultiRequestModel
{
    public int _cmd1;
    public int _cmd2;
    public int _id;
    public string _key;
    public string[] _params;
    public string result_key;

    public MultiRequestModel()
    {
    }

    public MultiRequestModel(int cmd1, int cmd2, int id, string key, string[] parameters, string resultKey)
    {
        _cmd1 = cmd1;
        _cmd2 = cmd2;
        _id = id;
        _key = key;
        _params = parameters;
        result_key = resultKey;
    }
}
