public sealed partial class CodeListEntryForm
{
    private System.ComponentModel.IContainer components;
}
