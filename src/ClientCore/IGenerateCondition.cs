namespace ClientCore
{
    /// <summary>
    /// One rule for choosing the piece that enters the board at a port. The generator asks the
    /// conditions from the highest priority down and takes the first that is met.
    /// </summary>
    public interface IGenerateCondition
    {
        int priority { get; set; }

        bool Setup();

        bool IsConditionMet();

        BasePiece GenerateElementPrototype(Grid grid);

        void OnDestroy();
    }
}
