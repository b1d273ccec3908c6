/// <summary>
/// Declares an empty dialog parameter base and a subclass holding one private count.
/// </summary>
public class DialogParam {

}

public class SecondChangeDialogParam : DialogParam {

    int zombieAmountReborn = 0;

}
