using ObsaLin.Controls;

public sealed partial class BenchmarkAccuraciesForm
{
    private System.ComponentModel.IContainer components;
    private ListViewDP listViewDPBenchMarkAccuracies;
    private ButtonDP buttonDPBack;
    private ButtonDP buttonDPAdd;
    private ButtonDP buttonDPEdit;
}
