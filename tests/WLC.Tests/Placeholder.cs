namespace WLC.Tests { }
