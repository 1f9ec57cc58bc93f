/*
 * Lists the user profile values that can be sent to the Fyber plugin, each as its own enum.
 */
namespace FyberPlugin
{
    /// <summary>
    /// Member names are lower case with underscores, so Enum.ToString() returns these exact texts,
    /// for example three_g; renaming a member changes that text.
    /// </summary>
    public enum UserConnection
    {
        wifi,
        three_g
    }

    /// <summary>
    /// None of these enums has a separate unset member, so a zeroed field reads as the first entry,
    /// for example other here or wifi for UserConnection.
    /// </summary>
    public enum UserEducation
    {
        other,
        none,
        high_school,
        in_college,
        some_college,
        associates,
        bachelors,
        masters,
        doctorate
    }

    public enum UserEthnicity
    {
        asian,
        black,
        hispanic,
        indian,
        middle_eastern,
        native_american,
        pacific_islander,
        white,
        other
    }

    public enum UserGender
    {
        male,
        female,
        other
    }

    public enum UserMaritalStatus
    {
        single,
        relationship,
        married,
        divorced,
        engaged
    }

    public enum UserSexualOrientation
    {
        straight,
        bisexual,
        gay,
        unknown
    }
}
