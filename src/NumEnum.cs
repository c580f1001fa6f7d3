// The numbers by name, as the number scenes pass them to BaseStart: (int)NumEnum.Six is 6.
namespace Fairyland
{
    public enum NumEnum { Six = 6, Seven = 7 }
}
