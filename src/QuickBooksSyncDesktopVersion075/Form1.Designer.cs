namespace JalveDor
{
    partial class Form1
    {
    }
}
