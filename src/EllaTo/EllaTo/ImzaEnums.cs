/*
 * Nested enums: ResultStatus marks EllaToResult failure (Hatali, 0) or success (Basarili, 1), and
 * MesajTipi numbers seven message kinds from 0 to 6.
 */
namespace EllaTo
{
    public class ImzaEnums
    {
         

        public enum ResultStatus
        {
            Hatali = 0,
            Basarili=1,
        }

        public enum MesajTipi
        {
            setPin=0,
            imzala = 1,
            getSertifika = 2,
            setSertifika = 3,
            imzaDogrula = 4,
            downloadSignedData=5,
            other=6
        }

    }
}
