/// <summary>
/// Takes an animal that touches it, as a free toy seat does, while it holds none.
/// </summary>
public class BasketballCannon : ToyBase
{
}
