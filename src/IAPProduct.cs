/// <summary>
/// Holds one token pack's id, name, token value and store price.
/// </summary>
public class IAPProduct {

    public int value;
    public string cost = "NULL COST";
    public string name = "Undefined Product";
    public string id = "NULL ID";

}
