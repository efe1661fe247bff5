namespace Encore.DAL.Interface
{
    /// <summary>
    /// Offices of people.
    /// </summary>
    public interface IOfficeDataAccess
    {
        int GetOfficeIdByPersonId(int personId);
    }
}
