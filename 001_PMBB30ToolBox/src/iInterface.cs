namespace PMBB30ToolBox
{
    public interface iInterface
    {

    }
}
