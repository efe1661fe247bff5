namespace Encore.DAL.Interface
{
    /// <summary>
    /// Offices of people.
    /// </summary>
    public interface IOfficeDataAccess
    {
        /// <summary>
        /// Gets the office the person works for.
        /// </summary>
        /// <param name="personId"></param>
        /// <returns></returns>
        int GetOfficeIdByPersonId(int personId);
    }
}
