namespace MainGame
{
    //data for chest item list (only for shop ui)
    public class UIChestItemData
    {
        public int number;

        public string title;
    }
}
