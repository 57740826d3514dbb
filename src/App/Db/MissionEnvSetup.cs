/*
 * Data record with environment id, mission id and an integer length, as auto-properties.
 */
namespace App.Db
{
    public class MissionEnvSetup
    {
        public string EnvironmentId { get; set; }

        public string EnvMissionId { get; set; }

        public int Length { get; set; }
    }
}
