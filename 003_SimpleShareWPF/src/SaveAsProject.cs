/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
namespace SimpleShareWPF
{
    class SaveAsProject
    {

        public SaveAsProject()
        {
        }
    }
}
