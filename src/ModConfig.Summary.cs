using BepInEx.Configuration;

namespace RollOfTheScout
{
    /// <summary>
    /// Mod 的统一配置入口。
    /// 各职业的可调参数以嵌套配置类的形式定义在本类中。
    ///
    /// 绑定项会在 BepInEx 配置文件中以「分组-名称」的形式出现，可直接编辑 cfg 文件调整数值。
    /// 每个绑定项都附带说明文字（会显示在配置文件里）。
    /// </summary>
    public static partial class ModConfig
    {
    }
}
