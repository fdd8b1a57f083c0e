namespace Belmebex.Especs {
    //! Interface for accessing information about a MasterFormat Division.
    public interface IDivision  {
        int             Id          { get; set; }
        MasterFormat    MasterFormat   { get; set; }
        string          Title       { get; set; }

        MasterFormat    GetMasterFormat();
        string          GetNumber();
    }
}
